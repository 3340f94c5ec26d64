/*
 * Exercises the shared helpers outside the scene: TableHelper's tab-separated tables, XML_IO's
 * serialization and file loading, and JsonHelper's key check. In the table text, the header line
 * names fields of a row class and each later line holds one row. The rows are registered in
 * TableHelper's static cache, keyed by type, then queried, changed, saved and read back. Because
 * that cache is shared, each table test removes its Row entry from m_TableListHash before setting
 * its own list. The locale test restores CurrentCulture in finally, so a failure can't leave
 * German formatting for later tests.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using LitJson;
using Xunit;

public class LibraryTests
{
    /// <summary>
    /// Row shape for the table tests. GetTableValue(typeof(Row), 1) returns the row with Value 1.5,
    /// so the integer lookup goes by uid, not by list position.
    /// </summary>
    public class Row
    {
        public int uid;
        public string Name;
        public float Value;
    }

    public class Settings
    {
        public string Title;
        public int Level;
    }

    [Fact]
    public void TableHelperReadsLooksUpChangesAndSavesATable()
    {
        TableHelper.m_TableListHash.Remove(typeof(Row));
        ArrayList rows = TableHelper.ReadPacketTable("uid\tName\tValue\r\n1\tone\t1.5\r\n2\ttwo\t2\r\n3\ttwo\t3\r\n", typeof(Row));
        TableHelper.SetTablelist(typeof(Row), rows);

        Assert.Equal(3, TableHelper.GetTablelistCount(typeof(Row)));
        Assert.Equal(1.5f, ((Row)TableHelper.GetTableValue(typeof(Row), 1)).Value);
        Assert.Null(TableHelper.GetTableValue(typeof(Row), 9));
        // Column lookups compare against string values. The single lookup returns the first match,
        // uid 2 of the two "two" rows, while the list lookup returns both.
        Assert.Equal(2, ((Row)TableHelper.GetTableValue(typeof(Row), "Name", "two")).uid);
        Assert.Equal(2, ((ArrayList)TableHelper.GetTableListValue(typeof(Row), "Name", "two")).Count);
        // Here every column must match its paired value, so Name "two" with Value "3" picks only
        // uid 3. GetTableListValueByColumns instead takes one column and any of several values,
        // here uids 1 and 3.
        Assert.Equal(3, ((Row)TableHelper.GetTableValuesByColumns(typeof(Row), new[] { "Name", "Value" }, new[] { "two", "3" })).uid);
        Assert.Single((ArrayList)TableHelper.GetTableListValuesByColumns(typeof(Row), new[] { "Name", "uid" }, new[] { "two", "2" }));
        Assert.Equal(2, ((ArrayList)TableHelper.GetTableListValueByColumns(typeof(Row), "uid", new[] { "1", "3" })).Count);

        // ChangeValue replaces the row with uid 2 and AddIValue appends uid 4. The saved file then
        // holds four rows, with the changed name second and 0.25 last.
        TableHelper.ChangeValue(typeof(Row), 2, new Row { uid = 2, Name = "changed", Value = 4 });
        TableHelper.AddIValue(typeof(Row), new Row { uid = 4, Name = "four", Value = 0.25f });
        Assert.Equal("changed", ((Row)TableHelper.GetTableValue(typeof(Row), 2)).Name);

        string path = Path.Combine(Path.GetTempPath(), "game-tests-table.txt");
        TableHelper.SaveTable(path, typeof(Row));
        // SaveTable writes the cached list and OutFileToReadTableFile reads it back as text.
        // Parsing it with ReadPacketTable shows the saved format matches the input format, floats
        // included.
        ArrayList read = TableHelper.ReadPacketTable(TableHelper.OutFileToReadTableFile(path), typeof(Row));
        Assert.Equal(4, read.Count);
        Assert.Equal("changed", ((Row)read[1]).Name);
        Assert.Equal(0.25f, ((Row)read[3]).Value);
    }

    [Fact]
    public void XmlIoReadsBackASerializedObjectAndReportsAMissingFile()
    {
        string path = Path.Combine(Path.GetTempPath(), "game-tests-settings.xml");
        XML_IO.SerializeObject(path, new Settings { Title = "penguin", Level = 3 }, typeof(Settings));

        Settings read = (Settings)XML_IO.DeserializeObjectFromString("settings", XML_IO.LoadXmlFile(path), typeof(Settings));

        Assert.Equal("penguin", read.Title);
        Assert.Equal(3, read.Level);

        Assert.Contains("WAVE_LIMIT_SCORE", XML_IO.LoadXmlFromResource("Tables/Data/", "Define"));
        // A missing file gives an empty string rather than an exception, and the reason is kept
        // for GetErrorMessage.
        Assert.Equal(string.Empty, XML_IO.LoadXmlFile(path + ".missing"));
        Assert.Contains("does not exists", XML_IO.GetErrorMessage());
        // An earlier error does not fail a later deserialization.
        Assert.Equal("penguin", ((Settings)XML_IO.DeserializeObjectFromString("settings", XML_IO.LoadXmlFile(path), typeof(Settings))).Title);

        // A type the serializer can't write reaches the caller and leaves no file.
        Assert.ThrowsAny<Exception>(() => XML_IO.SerializeObject(path, new Hashtable(), typeof(Hashtable)));
        Assert.False(File.Exists(path));
    }

    [Fact]
    public void TablesReadAndSaveTheSameUnderACommaDecimalLocale()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            // Under de-DE a culture-sensitive parse would misread the dots. Delay coming back as
            // 0.5, and 0.3 as the first number of the colon-separated StrData, shows both are
            // parsed the same in any locale.
            ArrayList waves = TableHelper.ReadPacketTable("uid\tWaveIndex\tSubIndex\tSpeed\tDelay\tStrData\r\n1\t0\t0\t1\t0.5\t0.3:290:1:3:1\r\n", typeof(WaveTableData));
            Assert.Equal(0.5f, ((WaveTableData)waves[0]).Delay);
            Assert.Equal(0.3f, ((WaveTableData)waves[0]).Data[0][0]);

            TableHelper.m_TableListHash.Remove(typeof(Row));
            TableHelper.SetTablelist(typeof(Row), new ArrayList { new Row { uid = 1, Name = "one", Value = 0.25f } });
            string path = Path.Combine(Path.GetTempPath(), "game-tests-table-de.txt");
            // Saving under the comma locale must still write 0.25 in a form ReadPacketTable
            // accepts.
            TableHelper.SaveTable(path, typeof(Row));
            Assert.Equal(0.25f, ((Row)TableHelper.ReadPacketTable(TableHelper.OutFileToReadTableFile(path), typeof(Row))[0]).Value);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void JsonDataContainKeyOnlyForKeysOfAnObject()
    {
        // JsonDataContainKey is true only for a key present in an object: a missing key, an array
        // node and null all give false.
        JsonData data = JsonMapper.ToObject("{\"list\":[1,2]}");

        Assert.True(JsonHelper.JsonDataContainKey(data, "list"));
        Assert.False(JsonHelper.JsonDataContainKey(data, "link"));
        Assert.False(JsonHelper.JsonDataContainKey(data["list"], "list"));
        Assert.False(JsonHelper.JsonDataContainKey(null, "list"));
    }
}
