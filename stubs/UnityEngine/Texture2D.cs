// Part of the stand-in for the Unity engine (UnityEngine), written for this project: Texture2D keeps its pixels and
// writes a real PNG of them (zlib stream, CRCs computed); ReadPixels reads the current render, a blank screen here.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the pixels in one flat array, where row y starts at index y * width, and builds each
    /// PNG chunk itself, using a CRC table that is filled on the first call.
    /// </summary>
    public sealed class Texture2D : Texture
    {
        Color32[] m_Pixels;
        int m_W, m_H;

        internal Texture2D() : this(4, 4) { }
        public Texture2D(int width, int height) { m_W = width; m_H = height; m_Pixels = new Color32[width * height]; format = TextureFormat.RGBA32; }
        /// <summary>
        /// The mipmap flag is ignored here: no mip chain is made, unlike Unity, which makes one
        /// when the flag is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }
        public override int width { get { return m_W; } set { } }
        public override int height { get { return m_H; } set { } }
        public TextureFormat format { get; private set; }

        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < m_W && y < m_H) m_Pixels[y * m_W + x] = c; }
        /// <summary>
        /// Does nothing in this stub, whereas Unity's Apply uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
        // The screen holds nothing drawn: the pixels read are black.
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, false); }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            for (int j = 0; j < (int)source.height; j++) for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, Color.black);
        }

        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream();
            for (int y = m_H - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < m_W; x++) { Color32 c = m_Pixels[y * m_W + x]; raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); }
            }
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] ihdr = new byte[13];
            BE(ihdr, 0, (uint)m_W); BE(ihdr, 4, (uint)m_H);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void BE(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            BE(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = Crc(0xFFFFFFFFu, head, 4, 4);
            crc = Crc(crc, data, 0, data.Length) ^ 0xFFFFFFFFu;
            byte[] c = new byte[4];
            BE(c, 0, crc);
            s.Write(c, 0, 4);
        }
        static uint[] s_Table;
        static uint Crc(uint crc, byte[] b, int off, int len)
        {
            if (s_Table == null)
            {
                s_Table = new uint[256];
                for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; s_Table[n] = c; }
            }
            for (int i = off; i < off + len; i++) crc = s_Table[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }
    }
}
