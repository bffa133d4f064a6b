using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace EWatch.Utils
{
    /// <summary>
    /// Builds header text as folded lines of at most MaxCharsInLine characters. Non-ASCII pieces
    /// become RFC 2047 encoded words.
    /// </summary>
    public class EMailStringBuilder
    {
        public int MaxCharsInLine { get; set; }

        public string EncodePrefix { get; set; }

        public string EncodeSuffix { get; set; }

        public Encoding Encoding { get; set; }

        private readonly List<string> _strings = new List<string>();
        private readonly StringBuilder _stringBuilder = new StringBuilder();
        private bool _encode;

        public EMailStringBuilder()
        {
            MaxCharsInLine = 76;
            EncodePrefix = "=?UTF-8?B?";
            EncodeSuffix = "?=";
            Encoding = new UTF8Encoding(false);
        }

        public EMailStringBuilder Append(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                // Any character outside space..DEL triggers encoding, including tabs and other
                // control characters.
                if (Regex.IsMatch(value, @"[^ -\x7F]"))
                {
                    AppendBase64(value);
                }
                else
                {
                    AppendAscii(value);
                }
            }

            return this;
        }

        private void AppendAscii(string value)
        {
            // 行数の最大文字列数を超えるとき、折り返しを行う。

            // An encoded word is open in the line unless this piece starts a new one.
            bool open = _encode && !value.StartsWith(EncodePrefix, StringComparison.Ordinal);

            if (_stringBuilder.Length + value.Length + (_encode ? EncodeSuffix.Length : 0) > MaxCharsInLine)
            {
                // When a line breaks inside an encoded word, the word is closed here and reopened
                // on the next line, so every line holds only complete encoded words. The next line
                // starts with a space so it reads as a continuation.
                _stringBuilder.Append(open ? EncodeSuffix : string.Empty);
                Flush();
                _stringBuilder.Append(" ");
                _stringBuilder.Append(open ? EncodePrefix : string.Empty);
            }

            // A single piece longer than the limit is still appended whole, so such a line can
            // exceed MaxCharsInLine.
            _stringBuilder.Append(value);
        }

        private void AppendBase64(string value)
        {
            byte[] bytes = Encoding.GetBytes(value);
            string base64 = Convert.ToBase64String(bytes);

            _encode = true;

            // Chunks of 4 characters keep line breaks on Base64 quantum boundaries. For example, 6
            // bytes give 8 characters and 2 chunks, with the prefix on the first chunk and the
            // suffix on the last. A chunk grows by whole quanta until its bytes end where a UTF-8
            // character starts, so no character is split between two encoded words.
            for (int i = 0, n; i < base64.Length; i += n)
            {
                n = 4;
                while (i + n < base64.Length && (bytes[(i + n) / 4 * 3] & 0xC0) == 0x80)
                {
                    n += 4;
                }
                AppendAscii((i == 0 ? EncodePrefix : string.Empty) +
                            base64.Substring(i, Math.Min(n, base64.Length - i)) +
                            (i + n >= base64.Length ? EncodeSuffix : string.Empty));
            }

            _encode = false;
        }

        /// <summary>
        /// An empty buffer is not added as a line.
        /// </summary>
        private void Flush()
        {
            if (_stringBuilder.Length > 0)
            {
                _strings.Add(_stringBuilder.ToString());
                _stringBuilder.Clear();
            }
        }

        public string[] ToStrings()
        {
            Flush();

            return _strings.ToArray();
        }
    }
}
