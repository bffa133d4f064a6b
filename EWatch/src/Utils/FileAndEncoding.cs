/*
 * Turns a configuration line into a file name and text encoding, with UTF-8 when the line has no
 * prefix.
 */
using System.Text;
using System.Text.RegularExpressions;

namespace EWatch.Utils
{
    public class FileAndEncoding
    {
        public string File { get; set; }

        public Encoding Encoding { get; set; }

        public FileAndEncoding()
        {
            Encoding = Encoding.UTF8;
        }

        /// <summary>
        /// string型データからFileAndEncodingクラスへ変換する
        /// </summary>
        /// <param name="line">「ファイル名」または「[Encoding CodePage]ファイル名」形式の文字列</param>
        /// <returns>FileAndEncodingクラス</returns>
        public static FileAndEncoding Parse(string line)
        {
            var fae = new FileAndEncoding();
            fae.File = line; // 後でファイル名部分だけ差し替えるので先に代入しておく
            // A leading bracketed number selects that code page and is cut from the name, e.g.
            // "[12]x.log" gives code page 12 and "x.log"; without it the whole line stays the file
            // name.
            var m = Regex.Match(line, @"^(\[([0-9]+)\])?(.*)$");
            if (m.Success)
            {
                if (!string.IsNullOrEmpty(m.Groups[2].Value))
                {
                    fae.Encoding = Encoding.GetEncoding(int.Parse(m.Groups[2].Value));
                    fae.File = m.Groups[3].Value;
                }
            }
            return fae;
        }
    }
}
