using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using System.IO;
using System.Globalization;

public class XmlReader
{
	private XmlNode node; 
	private static bool logOn;
	
	private XmlReader(XmlNode node) 
	{
		this.node = node;
	}
	
	/// <summary>
	///     Initialize the reader by a XML file
	/// </summary>
	/// <params name="fileName">
	///     xml file path in Asset/resources
	/// </params>
	public static XmlReader ReadFrom(string fileName) 
	{
		// Reset on every load, which keeps all logging in this class off.
		logOn = false;
		if(logOn) Debug.Log("Load xml file: "+fileName+".xml");
		
		// fileName is a path under a Resources folder, without the .xml extension.
		TextAsset text = Resources.Load(fileName) as TextAsset;
		
		if(text == null) {
			Debug.LogError("Failed to load xml file: "+fileName);
			// Callers must handle null when the asset is missing.
			return null;
		}
		
		XmlDocument doc = new XmlDocument();
		// With no resolver, external DTDs and entities are not fetched.
		doc.XmlResolver = null;
		doc.Load(new StringReader(text.text));
		XmlNode root = doc.DocumentElement;
		if(logOn) Debug.Log("Set root node: "+root);
		
		return new XmlReader(root);
	}
	
	/// <summary> Return the node name. </summary>
	public string NodeName()
	{
		return node.Name;
	}
	
	/// <summary> Read integer in scope. </summary>
	public int ReadInt(params string[] scopes) 
	{
		// A missing node or unparsable text both give 0, the same as a real 0.
		int result = 0;
		XmlNode read = FindNode(node,scopes);
		if(read == null) { 
			return 0;
		}
		
		bool success = Int32.TryParse(read.InnerText,out result);
		if(!success) {
			Debug.LogError("Fail cast context to integer: "+read.InnerText);
			return 0;
		}
		
		return result;
	}
	
	/// <summary> Read float in scope. </summary>
	public float ReadFloat(params string[] scopes) 
	{
		float result = 0.0f;
		XmlNode read =  FindNode(node,scopes);
		if(read == null) { 
			return 0.0f;
		}
		
		// The data writes decimals with a dot whatever the device's locale, so they are read in the
		// invariant culture.
		bool success = Single.TryParse(read.InnerText,NumberStyles.Float|NumberStyles.AllowThousands,CultureInfo.InvariantCulture,out result);
		if(!success) {
			Debug.LogError("Fail cast context to float: "+read.InnerText);
			return 0.0f;
		}
		
		return result;
	}
	
	/// <summary> Read boolean in scope </summary>
	public bool ReadBool(params string[] scopes) 
	{
		bool result = false;
		XmlNode read =  FindNode(node,scopes);
		if(read == null) { 
			return false;
		}
		
		bool success = Boolean.TryParse(read.InnerText,out result);
		if(!success) {
			Debug.LogError("Fail cast context to bool: "+read.InnerText);
			return false;
		}
		
		return result;
	}
	
	/// <summary> Read string in scope. </summary>
	public string ReadString(params string[] scopes) 
	{
		XmlNode read =  FindNode(node,scopes);
		if(read == null) { 
			return String.Empty;
		}
		// InnerText joins the text of all descendants.
		return read.InnerText;
	}
	
	/// <summary> Read character in scope. </summary>
	public char ReadChar(params string[] scopes) 
	{
		char result = '\0';
		XmlNode read =  FindNode(node,scopes);
		if(read == null) { 
			return '\0';
		}
		
		// Succeeds only when the text is exactly one character.
		bool success = Char.TryParse(read.InnerText,out result);
		if(!success) {
			Debug.LogError("Fail cast context to char: "+read.InnerText);
			return '\0';
		}
		
		return result;
	}
	
	/// <summary> Read all children nodes into a list. </summary>
	public List<XmlReader> ReadList(params string[] scopes)
	{
		List<XmlReader> readers = new List<XmlReader>();
		XmlNode read =  FindNode(node,scopes);
		if(read == null) { 
			// Returns null when the scope is missing, but an empty list for a node without
			// children. Children include text and comment nodes.
			return null;
		}
		
		foreach( XmlNode child in read.ChildNodes) {
			readers.Add(new XmlReader(child));
		}
		return readers;
	}
	
	/// <summary> Read a node into a new XmlReader(). </summary>
	public XmlReader ReadNode(params string[] scopes)
	{
		XmlNode read = FindNode(node,scopes);
		if( read == null) { 
			return null;
		}
		
		return new XmlReader(read);
	}
	
	/// <summary> Read integer. By index of child nodes .</summary>
	public List<int> ReadIntFromList(params string[] scopes)
	{
		List<int> result = new List<int>();
		// Scopes are resolved relative to each child. A single child missing the path, or one
		// failed parse, discards the whole list and returns null.
		foreach( XmlNode child in node.ChildNodes) {
			XmlNode read = FindNode(child,scopes);
			if(read == null) { 
				return null;
			}
			
			int eachResult = 0;
			bool success = Int32.TryParse(read.InnerText,out eachResult);
			if(!success) {
				Debug.LogError("Fail cast context to integer: "+read.InnerText);
				return null;
			}
			result.Add(eachResult);
		}
		
		return result;
	}
	
	/// <summary> Read float. By index of child nodes. </summary>
	public List<float> ReadFloatFromList(params string[] scopes)
	{
		List<float> result = new List<float>();
		foreach( XmlNode child in node.ChildNodes) {
			XmlNode read =  FindNode(child,scopes);
			if(read == null) { 
				return null;
			}
			
			float eachResult = 0.0f;
			bool success = Single.TryParse(read.InnerText,NumberStyles.Float|NumberStyles.AllowThousands,CultureInfo.InvariantCulture,out eachResult);
			if(!success) {
				Debug.LogError("Fail cast context to float: "+read.InnerText);
				return null;
			}
			
			result.Add(eachResult);
		}
		
		return result;
	}
	
	/// <summary> Read boolean. By index or child nodes. </summary>
	public List<bool> ReadBoolFromList(params string[] scopes)
	{
		List<bool> result = new List<bool>();
		foreach( XmlNode child in node.ChildNodes) {
			XmlNode read =  FindNode(child,scopes);
			if(read == null) { 
				return null;
			}
			
			bool eachResult = false;
			bool success = Boolean.TryParse(read.InnerText,out eachResult);
			if(!success) {
				Debug.LogError("Fail cast context to bool: "+read.InnerText);
				return null;
			}
			
			result.Add(eachResult);
		}
		
		return result;
	}
	
	/// <summary> Read string. By index of child nodes. </summary>
	public List<string> ReadStringFromList(params string[] scopes)
	{
		List<string> result = new List<string>();
		foreach( XmlNode child in node.ChildNodes) {
			XmlNode read =  FindNode(child,scopes);
			if(read == null) { 
				return null;
			}
			result.Add(read.InnerText);
		}
		
		return result;
	}
	
	/// <summary> Read character. By index of child nodes. </summary>
	public List<char> ReadCharFromList(params string[] scopes)
	{
		List<char> result = new List<char>();
		foreach( XmlNode child in node.ChildNodes) {
			XmlNode read =  FindNode(child,scopes);
			if(read == null) { 
				return null;
			}
			
			char eachResult = '\0';
			bool success = Char.TryParse(read.InnerText,out eachResult);
			if(!success) {
				Debug.LogError("Fail cast context to char: "+read.InnerText);
				return null;
			}
			result.Add(eachResult);
		}
		
		return result;
	}
	
	/// <summary> Check if a node is exist. </summary>
	public bool IsNodeExist(string name,params string[] scopes)
	{
		XmlNode read =  FindNode(node,scopes);
		if(read == null) { 
			return false;
		}
		// Only direct children of the scoped node are searched for name, and a missing name logs
		// no error.
		return SearchInNode(name,read) != null;
	}
	
	/// <summary> Get the number of child nodes under given scopes. </summary>
	public int GetChildrenCount(params string[] scopes)
	{
		XmlNode read =  FindNode(node,scopes);
		// Every scope must exist; otherwise read is null and this line throws.
		return read.ChildNodes.Count;
	}
	
	// -----------------------------------
	//
	// Tools set
	// 
	
	// Find a node in a given scope.
	private XmlNode FindNode(XmlNode node,params string[] scopes)
	{
		XmlNode result = null;
		// Scopes are walked from last to first, so ReadInt("b", "a") reads <a><b>. With no scopes,
		// the node itself is returned.
		for(int i=scopes.Length-1;i>=0;i--) {
			if(logOn) Debug.Log("Get into scope node: "+scopes[i]);
			result = SearchInNode(scopes[i],node);
			if(result == null) {
				Debug.LogError("Cannot find scope("+scopes[i]+") in node ("+node.Name+").");
				return null;
			}
			node = result;
		}
		return node;
	}
	
	// Search in the node by given name. Only search from the highest index
	// of child nodes.
	private XmlNode SearchInNode(string name,XmlNode node)
	{
		// Searches from the last child, so among duplicate names the last one wins.
		for(int i=node.ChildNodes.Count-1;i>=0;i--) {
			if(node.ChildNodes[i].Name == name) {
				return node.ChildNodes[i];
			}
		}
		return null;
	}
}
