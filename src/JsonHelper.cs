using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class JsonHelper
{
    /// <summary>
    /// 해당 key 가 JsonData 안에 존재하는지를 확인합니다.
    /// </summary>
    public static bool JsonDataContainKey(JsonData data, string key)
    {
        // False when data is null or not a JSON object; true only when the object holds the key.
        bool result = false;

        if (data == null)
            return result;

        if (data.IsObject == false)
            return result;

        IDictionary iDic = data as IDictionary;
        if (iDic == null)
            return result;

        if (iDic.Contains(key))
            result = true;

        return result;
    }
}
