using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;


/// <summary>
/// 기존의 개념과는 별개이다 300X300 공간에 100만큼씩 300 거리를 원하는 방식으로
/// 진행 시킬 수 있게 된다.
/// </summary>
public class WaveTableData
{
    public int uid;
    public int WaveIndex;
    public int SubIndex;
    public float Speed;
    public float Delay;
    public string StrData;
    
    public List<float[]> Data = new List<float[]>();


    public void OnData()
    {
        // Points are split by "/" and values within a point by ":". For example, "0:100:1/300:0:2"
        // gives [0,100,1] and [300,0,2]. Each array's length follows its own text. An empty entry
        // throws in float.Parse, which reads "." as the decimal point whatever the device's locale.
        string[] t_points = StrData.Split("/".ToCharArray());
        for (int i = 0; i < t_points.Length; ++i)
        {
            string[] one_point = t_points[i].Split(":".ToCharArray());
            float[] t_pointdata = new float[one_point.Length];
            for (int a = 0; a < one_point.Length; ++a)
            {
                t_pointdata[a] = float.Parse(one_point[a], CultureInfo.InvariantCulture);
            }
            // Appends, so calling OnData twice duplicates the points.
            Data.Add(t_pointdata);
        }
    }
}
