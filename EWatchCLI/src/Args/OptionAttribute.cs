/*
 * Declares the attribute that marks a settable property as a command-line option, holding its
 * short name, an optional long name, whether it takes a value, and the text used for help output.
 * The parser reads these values to build its name lookup table, to match arguments and to print
 * help lines.
 */
using System;

namespace EWatchCLI.Args
{
    /**
     * オプション照合用属性
     */
    [AttributeUsage(AttributeTargets.Property)]
    public class OptionAttribute : Attribute
    {
        /// <summary>短いオプションのオプション文字列</summary>
        public string ShortName { get; set; }

        /// <summary>長いオプションのオプション文字列</summary>
        public string LongName { get; set; }

        /// <summary>必須オプション</summary>
        public bool IsRequired { get; set; }

        /// <summary>オプション引数がある場合はtrue</summary>
        public bool HasArg { get; set; }

        /// <summary>オプション引数名</summary>
        public string ArgName { get; set; }

        /// <summary>オプションの説明文</summary>
        public string Description { get; set; }

        /// <summary>
        /// Option属性のコンストラクタ
        /// </summary>
        /// <param name="shortName">短いオプションのオプション文字</param>
        public OptionAttribute(string shortName)
        {
            this.ShortName = shortName;
        }

        /// <summary>
        /// 短いオプションを"-"付きで取得
        /// </summary>
        /// <returns></returns>
        public string GetShortName()
        {
            // The stored name has no dash, so "s" becomes "-s"; a null ShortName gives just "-".
            return "-" + this.ShortName;
        }

        /// <summary>
        /// 長いオプションを"--"付きで取得
        /// </summary>
        /// <returns></returns>
        public string GetLongName()
        {
            // A missing or empty long name returns null instead of a bare "--", so callers can
            // test for null before printing it.
            if (string.IsNullOrEmpty(this.LongName))
            {
                return null;
            }
            else
            {
                return "--" + this.LongName;
            }
        }

        /// <summary>
        /// 短いオプション又は長いオプションと一致しているかを判定
        /// </summary>
        /// <param name="arg">オプション文字列</param>
        /// <returns>オプションにマッチする場合はtrue</returns>
        public bool IsMatch(string arg)
        {
            // The null-or-empty check stops a null argument from matching the null long name of an
            // option that has none.
            return (!string.IsNullOrEmpty(arg)) && ((arg == this.GetShortName()) || (arg == this.GetLongName()));
        }
    }
}
