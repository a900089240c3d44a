/*
 * Adds a JSONObject check that is true only when the named field exists and has the given type.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	public static class JSONObjectExtensions
	{
		public static bool hasFieldOfType(this JSONObject jsonObject, string fieldName, JSONObject.Type fieldType)
		{
			if(jsonObject.HasField(fieldName) && jsonObject.GetField(fieldName).type == fieldType)
			{
				return true;	
			}
			
			return false;
		}
	}
}
