// Stand-in for the ad server that GameView's URLs name: the info request gets a small JSON list of
// one ad, the ad's image a blank PNG picture, and each reported click is counted. There is no real
// network: the host registers Answer with WWW under the ad host's name.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

public class AdService
{
    public const int BANNER_WIDTH = 480;
    public const int BANNER_HEIGHT = 80;

    public int Clicks;

    public byte[] Answer(string url)
    {
        Uri uri = new Uri(url);
        string file = Path.GetFileName(uri.AbsolutePath);
        if (file == "reqAdvertiseInfo.php")
            return Encoding.UTF8.GetBytes("{\"list\":[{\"id\":1,\"link\":\"market://details?id=example.sponsor\",\"image\":\"http://" + uri.Host + "/games/adv/banner_1.png\"}]}");
        if (file == "banner_1.png")
            return BlankPng(BANNER_WIDTH, BANNER_HEIGHT);
        if (file == "reqClick.php")
        {
            Clicks++;
            Console.WriteLine("Ad service: click " + Clicks + " (" + uri.Query + ")");
            return Encoding.UTF8.GetBytes("ok");
        }
        return null;
    }

    // A white greyscale PNG: signature, IHDR, one IDAT of zlib-packed rows, IEND.
    private static byte[] BlankPng(int width, int height)
    {
        MemoryStream png = new MemoryStream();
        png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
        byte[] header = new byte[13];
        WriteBigEndian(header, 0, width);
        WriteBigEndian(header, 4, height);
        header[8] = 8;
        WriteChunk(png, "IHDR", header);
        MemoryStream rows = new MemoryStream();
        using (ZLibStream zlib = new ZLibStream(rows, CompressionLevel.Optimal, true))
        {
            byte[] row = new byte[width + 1];
            for (int x = 1; x <= width; x++)
                row[x] = 255;
            for (int y = 0; y < height; y++)
                zlib.Write(row);
        }
        WriteChunk(png, "IDAT", rows.ToArray());
        WriteChunk(png, "IEND", new byte[0]);
        return png.ToArray();
    }

    private static void WriteChunk(Stream png, string type, byte[] data)
    {
        byte[] chunk = new byte[data.Length + 12];
        WriteBigEndian(chunk, 0, data.Length);
        Encoding.ASCII.GetBytes(type).CopyTo(chunk, 4);
        data.CopyTo(chunk, 8);
        uint crc = 0xFFFFFFFF;
        for (int i = 4; i < data.Length + 8; i++)
        {
            crc ^= chunk[i];
            for (int k = 0; k < 8; k++)
                crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
        }
        WriteBigEndian(chunk, data.Length + 8, (int)~crc);
        png.Write(chunk);
    }

    private static void WriteBigEndian(byte[] buffer, int offset, int value)
    {
        for (int i = 0; i < 4; i++)
            buffer[offset + i] = (byte)(value >> (24 - 8 * i));
    }
}
