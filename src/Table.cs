/*
 * Loads a tab-separated text table into a static dictionary keyed by each row's GetKey and serves
 * rows by id. Because the fields are static in a generic class, each row type T has its own
 * dictionary and filename, shared program-wide. Load reads a file under the asset bundle path when
 * one exists and otherwise falls back to Resources. LoadFormContent parses a string already in
 * memory.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public  class Table<T> where T : Field, new()
{
	public Table()
	{
	}

	static	string[]				RowSplits =  new string[] { "\r\n" };
	static 	string[]				ColSplits =	 new string[] {"\t"} ;

	static	string				mFilename = null;
	static	Dictionary<object, T>	mFields	= new Dictionary<object, T>();

	public static	T GetField(int id)
	{
		// The int is boxed for the object-keyed dictionary, so only a key that GetKey returned as
		// a boxed int of equal value matches; a miss logs an error and returns null.
		if (!mFields.ContainsKey(id))
		{
			Debug.LogError	(new Exception("{Table.GetField} " + mFilename + " 获取表格无效索引, 索引:" + id));
			return null;
		}

		return mFields[id];
	}

	public static	T GetField(uint id)
	{
		// Values above int.MaxValue turn negative in the cast and then miss.
		return GetField((int)id);
	}

	public static bool IsHaveField(int id)
	{
		return mFields.ContainsKey(id);
	}

	public static bool	ParseLine(string[] fields)
	{
		T field	= new T();

		if (!field.Parse(fields))
			return false;

		// Dictionary.Add throws on a repeated key; the file branch of Load catches and logs that,
		// while the other paths let it propagate.
		mFields.Add(field.GetKey(), field);
		return true;
	}

	public static	void	Load(string filename)
	{
		mFilename	= filename;

		if (File.Exists(AssetBundleVersion.mAssetBundlesPath + filename + ".txt"))
		{
			try
			{
				StreamReader	reader	= new StreamReader(AssetBundleVersion.mAssetBundlesPath + filename + ".txt");
				// The table is cleared only after the file has opened, and a parse failure returns
				// with the rows read so far still in place.
				mFields.Clear ();
				if (!reader.EndOfStream)
					reader.ReadLine();

				while (!reader.EndOfStream)
				{
					string	line	= reader.ReadLine();
					if (line.Length == 0 || line.Substring(0, 1) == "#")
						continue;
					string[]	fields	= line.Split(ColSplits, StringSplitOptions.None);

					if (!ParseLine(fields))
					{
						Debug.LogError("{Table.Load}读取表格字段错误, 表格:" + filename);
						return;
					}
				}	
				reader.Close ();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
		else
		{
			TextAsset textAsset	= Resources.Load(filename) as TextAsset;
			if (textAsset == null)
			{
				Debug.LogError	("{Table.Load}读取表格无效文件, 表格:" + filename);
				return;
			}

			if (mFields != null) 
			{
				mFields.Clear ();
			}
			// Rows split only on CRLF: "ID\tName\r\n1\tA\r\n" yields three rows, where row 0 is
			// the skipped header and the trailing empty row is skipped too.
			string[] contents	 = textAsset.text.Split(RowSplits, StringSplitOptions.None);
			for(int i = 0; i < contents.Length; i ++)
			{
				string	line	= contents[i];
				//数量和ID都是原表的第一行，所以要跳过第1行
				if (i == 0
				||  line.Length == 0 || line.Substring(0, 1) == "#")
					continue;
				
				string[]	fields	= line.Split(ColSplits, StringSplitOptions.None);
				if (!ParseLine(fields))
				{
					Debug.LogError("{Table.Load}读取表格字段错误, 表格:" + filename);
					return;
				}
				
			}
		}
	}

	public static void LoadFormContent(string aStrContent,string filename)
	{
		if (mFields != null) 
		{
			mFields.Clear ();
		}
		string[] contents	 = aStrContent.Split(RowSplits, StringSplitOptions.None);
		for(int i = 0; i < contents.Length; i ++)
		{
			string	line	= contents[i];
			//数量和ID都是原表的第一行，所以要跳过第1行
			if (i == 0
			    ||  line.Length == 0 || line.Substring(0, 1) == "#")
				continue;
			
			string[]	fields	= line.Split(ColSplits, StringSplitOptions.None);
			
			if (!ParseLine(fields))
			{
				Debug.LogError("{Table.LoadFormContent}读取表格字段错误, 表格:" + filename + " simple content = " + line );
				return;
			}
		}
		
	}

	static public int	GetCount()
	{
		return mFields.Count;
	}

	public static IEnumerable<T>	GetElemAt()
	{
		foreach (var it in mFields)
			yield return it.Value;
	}
};
