/*
 * Holds four public values, an id, a cost, a name and a description text, set together by its
 * constructor.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

public class Props
{
	public int proper_id;
	public int proper_cost;
	public string proper_name;
	public string proper_describle;

	public Props(int p_id,int p_cost,string p_name,string p_describle)
	{
		this.proper_id = p_id;
		this.proper_cost = p_cost;
		this.proper_name = p_name;
		this.proper_describle = p_describle;
	}

	
	
}
