using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace CydaVik.IXTEREN.Tools
{
    /// <summary>
    /// Response filter that collects the page and, when the page is complete, writes it to the
    /// wrapped stream through the Replace entries of the cleanup configuration. In a replacement,
    /// @LOCALE and @LCID stand for the page's locale. Without a configuration the page passes
    /// through unchanged.
    /// </summary>
    public class MOSSCleanupFilter : Stream
    {
        private Stream sink;
        private string localeName;
        private int lcid;
        private XmlDocument config;
        private MemoryStream page = new MemoryStream();

        public MOSSCleanupFilter(Stream sink, string localeName, int lcid, XmlDocument config)
        {
            this.sink = sink;
            this.localeName = localeName;
            this.lcid = lcid;
            this.config = config;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            page.Write(buffer, offset, count);
        }

        public override void Close()
        {
            string html = Encoding.UTF8.GetString(page.ToArray());
            if (config != null)
            {
                foreach (XmlElement replace in config.SelectNodes("/Cleanup/Replace"))
                {
                    string replacement = replace.GetAttribute("Replacement").Replace("@LOCALE", localeName).Replace("@LCID", lcid.ToString());
                    html = Regex.Replace(html, replace.GetAttribute("Pattern"), replacement);
                }
            }
            byte[] bytes = Encoding.UTF8.GetBytes(html);
            sink.Write(bytes, 0, bytes.Length);
            sink.Close();
            base.Close();
        }

        public override void Flush() { }

        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        public override long Length { get { return page.Length; } }
        public override long Position { get { return page.Position; } set { throw new NotSupportedException(); } }
        public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
    }
}
