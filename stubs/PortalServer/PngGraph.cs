// Stand-in for the portal's chart renderer: draws temperature graphs and placeholder images
// as PNG (own small encoder: zlib-compressed RGB scanlines, CRC-32 per chunk).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace PortalServer
{
    public class PngGraph
    {
        private readonly int m_w;
        private readonly int m_h;
        private readonly byte[] m_rgb;

        public PngGraph(int width, int height, int rgb = 0xFFFFFF)
        {
            m_w = Math.Max(1, Math.Min(width, 4000));
            m_h = Math.Max(1, Math.Min(height, 4000));
            m_rgb = new byte[m_w * m_h * 3];
            Fill(0, 0, m_w, m_h, rgb);
        }

        public void Fill(int x0, int y0, int x1, int y1, int rgb)
        {
            for (int y = Math.Max(0, y0); y < Math.Min(m_h, y1); y++)
                for (int x = Math.Max(0, x0); x < Math.Min(m_w, x1); x++)
                    Set(x, y, rgb);
        }

        private void Set(int x, int y, int rgb)
        {
            if (x < 0 || y < 0 || x >= m_w || y >= m_h) return;
            int i = (y * m_w + x) * 3;
            m_rgb[i] = (byte)(rgb >> 16);
            m_rgb[i + 1] = (byte)(rgb >> 8);
            m_rgb[i + 2] = (byte)rgb;
        }

        public void Line(int x0, int y0, int x1, int y1, int rgb)
        {
            int dx = Math.Abs(x1 - x0), dy = -Math.Abs(y1 - y0);
            int sx = x0 < x1 ? 1 : -1, sy = y0 < y1 ? 1 : -1, err = dx + dy;
            while (true)
            {
                Set(x0, y0, rgb);
                if (x0 == x1 && y0 == y1) break;
                int e2 = 2 * err;
                if (e2 >= dy) { err += dy; x0 += sx; }
                if (e2 <= dx) { err += dx; y0 += sy; }
            }
        }

        /// <summary>
        /// Plots readings over [from, to]: a frame, dashed limit lines (red) where given, and the
        /// readings as a blue line with a dot at each.
        /// </summary>
        public static byte[] Plot(int width, int height, IList<KeyValuePair<DateTime, double>> points,
            DateTime from, DateTime to, params double?[] limits)
        {
            var g = new PngGraph(width > 0 ? width : 600, height > 0 ? height : 300);
            int left = 8, top = 8, right = g.m_w - 8, bottom = g.m_h - 8;
            g.Fill(left, top, right, bottom, 0xF4F4F4);
            var values = points.Select(p => p.Value).Concat(limits.Where(l => l.HasValue).Select(l => l.Value)).ToList();
            double lo = values.Count > 0 ? values.Min() - 1 : 0, hi = values.Count > 0 ? values.Max() + 1 : 10;
            double span = Math.Max(1, (to - from).TotalSeconds);
            Func<DateTime, int> px = t => left + (int)Math.Round((t - from).TotalSeconds / span * (right - left - 1));
            Func<double, int> py = v => bottom - 1 - (int)Math.Round((v - lo) / (hi - lo) * (bottom - top - 1));

            foreach (var l in limits.Where(l => l.HasValue))
                for (int x = left; x < right; x += 6)
                    g.Line(x, py(l.Value), Math.Min(x + 2, right - 1), py(l.Value), 0xD02020);
            g.Line(left, top, right - 1, top, 0x808080);
            g.Line(left, bottom - 1, right - 1, bottom - 1, 0x808080);
            g.Line(left, top, left, bottom - 1, 0x808080);
            g.Line(right - 1, top, right - 1, bottom - 1, 0x808080);

            for (int i = 0; i < points.Count; i++)
            {
                int x = px(points[i].Key), y = py(points[i].Value);
                if (i > 0) g.Line(px(points[i - 1].Key), py(points[i - 1].Value), x, y, 0x2040C0);
                g.Fill(x - 1, y - 1, x + 2, y + 2, 0x2040C0);
            }
            return g.Encode();
        }

        public byte[] Encode()
        {
            var raw = new MemoryStream();
            for (int y = 0; y < m_h; y++)
            {
                raw.WriteByte(0); // filter: none
                raw.Write(m_rgb, y * m_w * 3, m_w * 3);
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true))
            {
                raw.Position = 0;
                raw.CopyTo(zs);
            }

            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var ihdr = new byte[13];
            BigEndian(ihdr, 0, (uint)m_w);
            BigEndian(ihdr, 4, (uint)m_h);
            ihdr[8] = 8;  // bit depth
            ihdr[9] = 2;  // colour type: RGB
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[4];
            BigEndian(b, 0, (uint)data.Length);
            s.Write(b, 0, 4);
            var typeAndData = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(typeAndData, 0, typeAndData.Length);
            BigEndian(b, 0, Crc32(typeAndData));
            s.Write(b, 0, 4);
        }

        private static void BigEndian(byte[] b, int ofs, uint v)
        {
            b[ofs] = (byte)(v >> 24);
            b[ofs + 1] = (byte)(v >> 16);
            b[ofs + 2] = (byte)(v >> 8);
            b[ofs + 3] = (byte)v;
        }

        private static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (var d in data)
            {
                crc ^= d;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }
    }
}
