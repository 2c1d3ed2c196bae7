/*
 * Lets ES2 save and load DData by writing i then q as two ints and reading them back in that
 * order.
 */
using UnityEngine;

public class ES2UserType_DData : ES2Type
{
	public ES2UserType_DData() : base(typeof(DData)){}

	public override void Write(object obj, ES2Writer writer)
	{
		DData data = (DData)obj;
		writer.Write<int>(data.i);
		writer.Write<int>(data.q);
	}
	
	public override object Read(ES2Reader reader)
	{
		DData data = new DData();
		Read(reader, data);
		return data;
	}

	public override void Read(ES2Reader reader, object c)
	{
		DData data = (DData)c;
		// Must follow Write's order exactly, i first then q.
		data.i = reader.Read<int>();
		data.q = reader.Read<int>(); 
	}
}
