using System;
using UnityEngine;
using System.Collections.Generic;

//This is the class for storing the messages and values to send
[Serializable]
public class MessageOptions {
	/// <summary>
	/// Each list is serialized on its own. Nothing here keeps their lengths equal.
	/// </summary>
	public List<string> message = new List<string>();
	
	//The index of what type of value to send
	public enum ValueType
	{ None, Object, Text, Numeric, Vector2, Vector3}

	/// <summary>
	/// The ValueType for an entry decides which value list is read.
	/// </summary>
	public List<ValueType> type = new List<ValueType>();
	
	public List<UnityEngine.Object> obj = new List<UnityEngine.Object>();
	
	public List<string> text = new List<string>();
	
	public List<float> num = new List<float>();
	
	public List<Vector2> vect2 = new List<Vector2>();
	
	public List<Vector3> vect3 = new List<Vector3>();
}
