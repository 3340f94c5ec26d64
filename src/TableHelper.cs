using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;

/// <summary>
/// Table 읽는 Helper class 
/// </summary>
public class TableHelper
{
	/// <summary>
	/// One list per record Type, keyed by the Type itself. Every lookup below casts the entry to
	/// ArrayList and assumes that type was loaded first; otherwise table is null and the loop
	/// throws.
	/// </summary>
	public static Hashtable m_TableListHash = new Hashtable();

    /// <summary>
    /// 해당 테이블에 값을 변경해야 했을때 쓰는 함수 
    /// </summary>
    /// <param name="_datatype">Datatype.</param>
    /// <param name="_uid">Uid.</param>
    /// <param name="_item">Item.</param>
    public static void ChangeValue(Type _datatype,int _uid, object _item)
    {
		ArrayList table = GetTablelist(_datatype) as ArrayList;
        for (int i = 0; i < table.Count; i++)
        {
            // Record types need a public field named exactly "uid"; GetField returns null
            // otherwise and the next line throws.
            FieldInfo  item = table[i].GetType().GetField("uid");
            // Compared as text, so the uid field may be of any type that prints as the number.
            // Only the first match is replaced; when none matches, the table is unchanged and
            // nothing is added.
            if (item.GetValue(table[i]).ToString() == _uid.ToString())
            {
				table[i] = _item;
				return;
            }
        }
    }

	/// <summary>
	/// 래퍼 된 테이블의 맨 마지막 부분에 값을 추가하여 주는 함수이다.
	/// </summary>
	/// <param name="_datatype">Datatype.</param>
	/// <param name="_value">Value.</param>
	public static void AddIValue(Type _datatype, object _value){

		ArrayList table = GetTablelist(_datatype) as ArrayList;
		// Appends without checking uid, so duplicates are possible. uid lookups then return the
		// earlier row.
		table.Add(_value);
	}

	//! Table을 Hash 타깅으로 변환 하기위해 Add 하는 위치
	public static void SetTablelist(Type _datatype, object _TableList)
	{
	
		// Hashtable.Add throws ArgumentException when the type is already registered, so repeated
		// loads must go through AddReadTables or AddReadTablesOutFile, which check first.
		m_TableListHash.Add(_datatype,_TableList);
	}
	
	//! 해당하는 TableList를 얻어옴
	public static object GetTablelist(Type _datatype)
	{
		if(m_TableListHash == null)
		{
			Debug.Log("m_TableListHash == null");
			return null;
		}
		return m_TableListHash[_datatype];
	}

	/// 테이블 리스트에 있는 값들 중에 해당하는 uid를 찾고리 return 해주는 함수
	/// <param name="_datatype">테이블 리스트</param>
	/// <param name="_uid">해당하는 유니크 uid</param>
	/// <returns>UID를 체크해서 테이블 리스트에 값들을 찾아서 주는 함수</returns>
	public static object GetTableValue(Type _datatype,int _uid)
	{
		ArrayList table = GetTablelist(_datatype) as ArrayList;
		foreach (var item in table)
		{
			FieldInfo  pro = item.GetType().GetField("uid");
			// Returns the first row whose uid prints the same as _uid, or null when none does.
			if (pro.GetValue(item).ToString() == _uid.ToString())
			{
				return item;
			}
		}
		return null;
	}

	public static int GetTablelistCount(Type _datatype)
	{
		ArrayList table = GetTablelist(_datatype) as ArrayList;
		return table.Count;
	}

    /// <summary>
    /// 해당하는 속성의 열을 찾음 하나만 찾음 이 방식은 중복된것은 피하자
    /// </summary>
    /// <param name="_datatype">Datatype.</param>
    /// <param name="_colName">Col name.</param>
    /// <param name="value">Value.</param>
    public static object GetTableValue(Type _datatype, string _colName, string value)
    {
        ArrayList table = GetTablelist(_datatype) as ArrayList;
        foreach (var item in table)
        {
            FieldInfo pro = item.GetType().GetField(_colName);
            // Rows whose type lacks this column are skipped rather than failing.
            if (pro == null)
                continue;
            if (pro.GetValue(item).ToString() == value)
            {
                return item;
            }
        }
        return null;
    }

    public static object GetTableValuesByColumns(Type _datatype, string[] _colNames, string[] _values)
    {
        ArrayList table = GetTablelist(_datatype) as ArrayList;
        foreach (var item in table)
        {
            if (checkColumns(item, _colNames, _values) == true)
            {
                return item;
            }
        }
        return null;
    }
    
    public static object GetTableListValuesByColumns(Type _datatype, string[] _colNames, string[] _values)
    {
        ArrayList table = GetTablelist(_datatype) as ArrayList;
        ArrayList tablelist = new ArrayList();
        foreach (var item in table)
        {
            if (checkColumns(item, _colNames, _values) == true)
            {
                tablelist.Add(item);
            }
        }
        return tablelist;
    }

    public static object GetTableListValueByColumns(Type _dataType, string _colName, string[] _values)
    {
        ArrayList table = GetTablelist(_dataType) as ArrayList;
        ArrayList tablelist = new ArrayList();
        foreach (var item in table)
        {
            FieldInfo pro = item.GetType().GetField(_colName);
            string fieldValue = pro.GetValue(item).ToString();
            // A row is added once for each equal entry, so repeating a value in _values adds the
            // same row twice.
            foreach(string check in _values)
            {
                if(fieldValue == check)
                {
                    tablelist.Add(item);
                }
            }
        }
        return tablelist;
    }
    
    private static bool checkColumns(object item, string[] _colNames, string[] _values)
    {
        // Every listed column must match. _values needs at least as many entries as _colNames. An
        // empty _colNames matches every row, so the single-result version returns the first row.
        for(int i = 0; i < _colNames.Length; ++i)
        {
            FieldInfo pro = item.GetType().GetField(_colNames[i]);
            if (pro.GetValue(item).ToString() != _values[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 해당하는 속성의 열을 찾음 return 데이타는 ArrayList 으로 찾음으로 다시 다운캐스팅 해서 사용해야함.
    /// </summary>
    /// <param name="_datatype">Datatype.</param>
    /// <param name="_colName">Col name.</param>
    /// <param name="value">Value.</param>
    public static object GetTableListValue(Type _datatype, string _colName, string value)
    {
        ArrayList table = GetTablelist(_datatype) as ArrayList;
        ArrayList tablelist = new ArrayList();
        foreach (var item in table)
        {
            FieldInfo pro = item.GetType().GetField(_colName);
            if (pro == null)
                continue;
            if (pro.GetValue(item).ToString() == value)
            {
                tablelist.Add(item);
            }
        }
        return tablelist;
    }
    //Read 데이타 =========================
    /// <summary>
    /// 이미 파일이 읽혀져 있다면, 다시 파싱하는 오버헤드 방지 함수
    /// </summary>
    /// <param name="_path"></param>
    /// <param name="_dataType"></param>
    public static void AddReadTables(string _path,Type _dataType)
    {
        // The Hashtable indexer returns null for an absent key, so only types already registered
        // are skipped. A type registered with an empty list also counts as loaded.
        if (m_TableListHash[_dataType] != null)
            return;
        	
    	string tableFile = ResourcesToReadTableFile(_path);
    	ArrayList packetList = ReadPacketTable(tableFile, _dataType);
    	SetTablelist(_dataType,packetList );
    }
    public static string ResourcesToReadTableFile(string _path)
    {
    	TextAsset table = Resources.Load(_path) as TextAsset;
    	// Null here reaches ReadPacketTable and throws in Replace, so a wrong resource path fails
    	// rather than giving an empty table.
    	if(table == null)
            return null;
		return table.text;
    }

    /// <summary>
    /// 이미 파일이 읽혀져 있다면, 다시 파싱하는 오버헤드 방지 함수
    /// </summary>
    /// <param name="_path"></param>
    /// <param name="_dataType"></param>
    public static void AddReadTablesOutFile(string _path, Type _dataType)
    {
        if (m_TableListHash[_dataType] != null)
            return;

        string tableFile = OutFileToReadTableFile(_path);
        ArrayList packetList = ReadPacketTable(tableFile, _dataType);
        SetTablelist(_dataType, packetList);
    }
    public static string OutFileToReadTableFile(string _path)
    {
        if (!File.Exists(_path))
            return string.Empty;

        using (StreamReader reader = new StreamReader(_path, Encoding.UTF8))
        {
            try
            {
                return reader.ReadToEnd();
            }
            catch (System.Exception e)
            {
                Debug.LogWarning(e.ToString());
                return string.Empty;
            }
            finally
            {
                reader.Close();
            }
        }
    }


    public static string GetDocumentsFilePath(string fileName)
    {
        if (Application.isEditor)
        {
            string extra = "Assets";
            // In the editor, strips the trailing "Assets" to reach the project folder, e.g.
            // "/proj/Assets" becomes "/proj/".
            string basePath = Application.dataPath.Substring(0, Application.dataPath.Length - extra.Length);
            return Path.Combine(basePath, fileName);
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return Path.Combine(Application.persistentDataPath, fileName);
        }
        else
        {
            return Path.Combine(Application.dataPath, fileName);
        }
    }

    /// <summary>
    /// 우선 탭으로 나누어 있는 것들을 정리하는 함수 이다.
    /// 이 아래에 있는 함수들이 실제 적으로 TableHelpr 역할을 한다.
    /// </summary>
    /// <param name="_tabledata">Tabledata.</param>
    /// <param name="_collist">Collist.</param>
    private static string[] GetRemoveColsTableData(string _tabledata, out ArrayList _collist)
    {
        //모든 라인 타깅으로 나누서 표시
        string[] t_alllinesdata = _tabledata.Replace("\r\n", "\n").Split("\n".ToCharArray());

        //변수 타이틀 만 전부 변수처럼 리스트로만들어서 넣는다.
        string[] t_contents_col = t_alllinesdata[0].Split("\t".ToCharArray());
        _collist = new ArrayList();
        foreach(string val in t_contents_col)
        {
            _collist.Add(val);
        }

        // Row 0 is the header; the rest shifts down by one. Empty input gives a single empty
        // header column and no rows.
        string[] t_remove_col_alllinesdata = new string[t_alllinesdata.Length - 1];
        for (int _line = 1; _line < t_alllinesdata.Length; _line++)
        {
            t_remove_col_alllinesdata[_line - 1] = t_alllinesdata[_line];
        }
        
        return t_remove_col_alllinesdata;
    }

    
    /// <summary>
    /// Tab 단위로 작성된 파일을 읽음.
    /// </summary>
    /// <param name='_tabledata'>
    /// _tabledata.
    /// </param>
    /// <param name='_datatype'>
    /// _datatype.
    /// </param>
    public static ArrayList ReadPacketTable(string _tabledata, Type _datatype)
    {
        ArrayList collist;
        string[] t_remove_col_alllinesdata = GetRemoveColsTableData(_tabledata, out collist);

        ArrayList tablelist = new ArrayList();// 리스트는 각 데이터 타입에 맞게 다운 캐스팅으로 바꾸어줘야 한다.
        foreach (string _oneline in t_remove_col_alllinesdata)
        {
            // Skips blank lines, including the one left by a trailing newline.
            if (_oneline == string.Empty || _oneline == null)	//라인상에 아무 것도 없으면 스킵.
                continue;

            // A row with fewer tab-separated cells than the header throws
            // IndexOutOfRangeException; extra cells are ignored.
            string[] t_linedatalist = _oneline.Split("\t".ToCharArray());

            object item = Activator.CreateInstance(_datatype);

            //collist 개수만큼 돈다 변수명이랑 테이블이랑 맛춰줌
            for (int i = 0; i < collist.Count; i++)
            {
                string collistname = (string)collist[i];
                // Header names must match public field names exactly. An unknown name gives a null
                // FieldInfo and throws on the next line.
                FieldInfo pro = item.GetType().GetField(collistname);


                //스키마를 본다 스키마를 보고 현제 스키마에 맞는것을 쉽게 한다
                Type t = pro.FieldType;

                // Only string, int and float fields are filled; a field of any other type keeps
                // its default.
                if (t.Name == "String")
                {
                    pro.SetValue(item, t_linedatalist[i]);
                }
                else if (t.Name == "Int32")
                {
                    pro.SetValue(item, int.Parse(t_linedatalist[i], CultureInfo.InvariantCulture));
                }
                else if (t.Name == "Single")
                {
                    // int.Parse and float.Parse read the invariant culture, as SaveTable writes, and
                    // throw FormatException on blank or malformed cells, which aborts the whole table.
                    pro.SetValue(item, float.Parse(t_linedatalist[i], CultureInfo.InvariantCulture));
                }
            }
            
            // OnData runs only after every column is set, so it can derive values from them.
            // WaveTableData parses StrData here.
            MethodInfo m = item.GetType().GetMethod("OnData");
            if (m != null)
            {
                item.GetType().InvokeMember(m.Name, BindingFlags.InvokeMethod, null, item, null);
            }  
            tablelist.Add(item);    //저장
        }

        //변경된것을 return 시켜준다.
        return tablelist;
    }
    private static string convertToStringData(ArrayList _table,Type _type)
    {
        string allvalue = string.Empty;
        object instance = Activator.CreateInstance(_type);

		FieldInfo[] proInfos = instance.GetType().GetFields();
		for (int i = 0; i < proInfos.Length; i++) { 
			// Header is the field names joined by tabs and ended with CRLF, in the same order as
			// the values below, so ReadPacketTable can map them back by name.
			if(i == proInfos.Length-1){
				allvalue += proInfos[i].Name+"\r\n";
			}else{
				allvalue += proInfos[i].Name+"\t";
			}
		}

		foreach(var item in _table){
			for (int i = 0; i < proInfos.Length; i++) { 
				if(i == proInfos.Length-1){
					allvalue += Convert.ToString(proInfos[i].GetValue(item), CultureInfo.InvariantCulture)+"\r\n";
				}else{
					allvalue += Convert.ToString(proInfos[i].GetValue(item), CultureInfo.InvariantCulture)+"\t";
				}
			}
		}

		return allvalue;
    }
	/// <summary>
	/// 테이블리스트를 Save 해줍니다.
	/// </summary>
	/// <param name="_savepath">Savepath.</param>
	/// <param name="_type">Type.</param>
	public static void SaveTable(string _savepath,Type _type)
	{
		//테이블 리스트를 오브젝트형인 개채로 받아온다.
		ArrayList tablelist = (ArrayList)GetTablelist(_type);
		// An empty table writes nothing, leaving any existing file as it was.
		if(tablelist.Count == 0)
            return;
		//데이타화를 하여준다.
		string stringData = convertToStringData(tablelist, _type);

        // Overwrites the file. WriteLine adds one more line break after the final CRLF, which the
        // reader skips as a blank line.
        using (StreamWriter writer = new StreamWriter(_savepath, false, Encoding.UTF8))
        {
            try
            {
                writer.WriteLine(stringData);
            }
            catch (System.Exception e)
            {
                Debug.LogWarning(e.ToString());
                throw;
            }
            finally
            {
                writer.Close();
            }
        }
	}
    public static void PrintData(object _obj)
    {
        MonoBehaviour.print(GetDebugData(_obj));
    }
    public static string GetDebugData(object _obj)
    {
        if (_obj == null)
        {
            Debug.Log("null");
            return "null";
        }

        FieldInfo[] proInfos = _obj.GetType().GetFields();
        string alldata = string.Empty;
        foreach(FieldInfo pro in proInfos)
        {
            alldata += pro.Name+" : "+pro.GetValue(_obj).ToString()+" / ";
        }
        return alldata+" End Data";
    }
}
