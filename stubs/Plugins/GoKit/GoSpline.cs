// Stand-in for GoKit's GoSpline (paths through nodes, walked at even speed) and GoDummyPath (a path's nodes on an object).
using System.Collections.Generic;
using UnityEngine;

public class GoSpline
{
	readonly List<Vector3> _nodes;
	readonly bool _useStraightLines;
	Vector3[] _points;
	float[] _lengths;

	// 2 nodes or straight lines: a polyline; 3: quadratic bezier; 4: cubic bezier; more: catmull-rom from the second to the last but one node.
	public GoSpline(List<Vector3> nodes, bool useStraightLines = false)
	{
		_nodes = new List<Vector3>(nodes);
		_useStraightLines = useStraightLines || nodes.Count <= 2;
	}

	public GoSpline(Vector3[] nodes, bool useStraightLines = false) : this(new List<Vector3>(nodes), useStraightLines) { }

	// Samples the curve and measures it, so points are spread by length.
	public void buildPath()
	{
		if (_useStraightLines)
			_points = _nodes.Count == 0 ? new[] { Vector3.zero } : _nodes.ToArray();
		else
		{
			_points = new Vector3[257];
			for (int i = 0; i < _points.Length; i++)
				_points[i] = curvePoint(i / 256f);
		}
		_lengths = new float[_points.Length];
		for (int i = 1; i < _points.Length; i++)
			_lengths[i] = _lengths[i - 1] + Vector3.Distance(_points[i - 1], _points[i]);
	}

	// The point at share t (0..1) of the path's length.
	public Vector3 getPointOnPath(float t)
	{
		if (_points == null)
			buildPath();
		float total = _lengths[_lengths.Length - 1];
		if (_points.Length == 1 || total <= 0)
			return _points[0];
		float at = Mathf.Clamp01(t) * total;
		int i = 1;
		while (i < _lengths.Length - 1 && _lengths[i] < at)
			i++;
		float segment = _lengths[i] - _lengths[i - 1];
		return Vector3.LerpUnclamped(_points[i - 1], _points[i], segment <= 0 ? 0 : (at - _lengths[i - 1]) / segment);
	}

	Vector3 curvePoint(float t)
	{
		List<Vector3> n = _nodes;
		float u = 1 - t;
		if (n.Count == 3)
			return n[0] * (u * u) + n[1] * (2 * u * t) + n[2] * (t * t);
		if (n.Count == 4)
			return n[0] * (u * u * u) + n[1] * (3 * u * u * t) + n[2] * (3 * u * t * t) + n[3] * (t * t * t);
		int sections = n.Count - 3;
		int k = Mathf.Min(Mathf.FloorToInt(t * sections), sections - 1);
		float s = t * sections - k;
		Vector3 a = n[k], b = n[k + 1], c = n[k + 2], d = n[k + 3];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (s * s * s) + (2f * a - 5f * b + 4f * c - d) * (s * s) + (-a + c) * s + 2f * b);
	}
}

public class GoDummyPath : MonoBehaviour
{
	public List<Vector3> nodes = new List<Vector3>();
}
