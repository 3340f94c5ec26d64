/*
 * Tests whether a LitJson value is an object holding a given key, returning false for null input,
 * non-object values or data not exposed as a dictionary.
 */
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
        if (data == null)
            return false;

        if (data.IsObject == false)
            return false;

        IDictionary iDic = data as IDictionary;
        if (iDic == null)
            return false;

        return iDic.Contains(key);
    }
}
