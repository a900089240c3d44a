// Stand-in for the Vectrosity plug-in (a line keeps its points, colour and width in an empty scene object; nothing is drawn).
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
	public enum LineType
	{
		Continuous
	}

	public enum Joins
	{
		Weld
	}

	public class VectorLine
	{
		public Vector3[] points3;
		public Color color;
		public float lineWidth;
		public bool continuousTexture;

		// The scene object the line would be drawn in, named after the line.
		public GameObject vectorObject;

		public VectorLine(string name, Vector3[] points, Color color, Material material, float width, LineType lineType, Joins joins)
		{
			points3 = points;
			this.color = color;
			lineWidth = width;
			vectorObject = new GameObject(name);
		}

		public bool active
		{
			get { return vectorObject && vectorObject.activeSelf; }
			set { vectorObject.SetActive(value); }
		}

		public void Draw3D()
		{
		}

		public static void Destroy(List<VectorLine> lines)
		{
			foreach (VectorLine line in lines)
				if (line != null)
					Object.Destroy(line.vectorObject);
		}
	}
}
