using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// 공통상수. The values here equal Tables/Data/Define.txt, because ShopView reads the prices in
/// Awake, before GameData.LoadTables hands the table to SetData.
/// </summary>
public class Define
{
    public static int WAVE_LIMIT_SCORE = 1000;      // 웨이브 클리어 기본 점수
    public static float WAVE_LIMIT_TIME = 90.0f;     // 웨이브 제한 시간 : 초
    public static float WAVE_LIMIT_TIME_COUNT = 10.0f; // 카운트다운 시작 시간 : 초

    public static int FISH_SINGLE_POINT = 50;       // 물고기 점수
    public static int FISH_DOUBLE_POINT = 70;       // 큰 물고기 점수 (웨이브마다 배수)
    public static int FISH_SET_POINT = 100;         // 세트 보너스
    public static int FISH_DIS_POINT = 15;          // 문어 충돌 감점

    public static int COIN_SINGLE_VALUE = 10;       // 물고기 하나당 코인

    public static int PRICE_POINT_ITEM = 1000;
    public static int PRICE_PACK_ITEM = 1500;
    public static int PRICE_TIME_ITEM = 2000;

    public static float INK_MIN_TIME = 3.0f;        // 먹물 유지 시간 : 초
    public static float INK_MAX_TIME = 6.0f;

    public static float DEFAULT_GRAVITY = 400.0f;   // 물고기 점프 중력

    // WaveIndex values that repeat once the authored waves run out.
    public static string[] FINAL_WAVE_ROTATION_INDEX_LIST = new string[] { "3", "4" };

    /// <summary>
    /// One row a constant, Name and Value: the value goes into the field of that name, a list as
    /// comma-separated entries.
    /// </summary>
    public class Row
    {
        public string Name;
        public string Value;
    }

    public static void SetData(string text)
    {
        foreach (Row row in TableHelper.ReadPacketTable(text, typeof(Row)))
        {
            FieldInfo field = typeof(Define).GetField(row.Name);
            if (field == null)
                continue;

            if (field.FieldType == typeof(string[]))
                field.SetValue(null, row.Value.Split(','));
            else
                field.SetValue(null, Convert.ChangeType(row.Value, field.FieldType, CultureInfo.InvariantCulture));
        }
    }
}
