/*
 * Maps command-line arguments onto an options object by reflection. Each property carrying
 * OptionAttribute is registered under its dashed short and long names. The arguments are then
 * scanned in order: a matched flag sets its property to true, and an option with HasArg takes the
 * next argument as its value, converted to the property's type. A help word prints the option
 * list, any other dash-prefixed word is rejected, and the remaining words are returned as
 * positional arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace EWatchCLI.Args
{
    public static class Parser
    {
        /// <summary>
        /// オプションクラスのオプション照合用属性を取得する
        /// </summary>
        /// <param name="obj">オプションクラスのオブジェクト</param>
        /// <returns>オプションのオプション照合用属性</returns>
        private static Dictionary<string, OptionAndProperty> GetOptions(Object obj)
        {
            Dictionary<string, OptionAndProperty> optionsAndProperties = new Dictionary<string, OptionAndProperty>();
            if (obj != null)
            {
                foreach (PropertyInfo prop in obj.GetType().GetProperties())
                {
                    OptionAttribute[] attr = (OptionAttribute[])prop.GetCustomAttributes(typeof(OptionAttribute), true);
                    if (attr != null && attr.Length > 0)
                    {
                        // Only the first OptionAttribute on a property is used, and properties
                        // without one are skipped.
                        OptionAttribute option = attr[0];
                        OptionAndProperty value = new OptionAndProperty() { Option = option, PropertyInfo = prop };

                        // Both names map to the same entry, so "-s" and "--server" set one
                        // property; Dictionary.Add throws if two options share a name.
                        optionsAndProperties.Add(option.GetShortName(), value);

                        if (option.LongName != null)
                        {
                            optionsAndProperties.Add(option.GetLongName(), value);
                        }
                    }
                }

            }
            return optionsAndProperties;
        }

        /// <summary>
        /// 引数に対してオプションを解析する
        /// </summary>
        /// <param name="args">コマンド引数</param>
        /// <param name="obj">オプションクラスのオブジェクト</param>
        /// <returns>オプションに当たらない引数</returns>
        public static string[] Parse(string[] args, Object obj)
        {
            List<string> remains = new List<string>();
            // A null obj gives an empty table, so every dash-prefixed argument except help is then
            // reported as unknown.
            Dictionary<string, OptionAndProperty> optionsAndProperties = GetOptions(obj);

            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i];
                // Null or empty arguments are skipped, counting neither as options nor as
                // positional words.
                if (!string.IsNullOrEmpty(arg)) {
                    if (optionsAndProperties.ContainsKey(arg))
                    {
                        OptionAndProperty oap = optionsAndProperties[arg];
                        Object val = false;
                        if (oap.Option.HasArg)
                        {
                            // A value option in last place, such as a final "-s", throws instead
                            // of being set.
                            if (i + 1 >= args.Length)
                            {
                                throw new Exception(string.Format("argument is not exist : {0}", arg));
                            }
                            // The pre-increment makes the loop skip the value. The value is taken
                            // as written even if it starts with a dash, so "-s -x" sets the server
                            // to "-x".
                            val = args[++i];
                        }
                        else
                        {
                            val = true;
                        }
                        try
                        {
                            // Convert.ChangeType turns the value into the property type, for
                            // example "8" into an int. Exceptions from the conversion or from the
                            // setter are swallowed, and parsing goes on with the next argument.
                            oap.PropertyInfo.SetValue(obj, Convert.ChangeType(val, oap.PropertyInfo.PropertyType));
                        }
                        catch (Exception)
                        {
                            // ignore.
                        }
                    }
                    else
                    {
                        // ヘルプ表示オプション
                        if (arg == "-h" || arg == "--help")
                        {
                            // Help is checked only after the table lookup, so an option registered
                            // as "-h" takes precedence. Returning null instead of an array is how
                            // the caller learns that help was shown.
                            DisplayHelp(optionsAndProperties);
                            return null;
                        }

                        // 知らないオプション・・・エラー
                        if (arg.StartsWith("-", StringComparison.Ordinal))
                        {
                            // Any other word starting with "-" is an error, including a lone "-".
                            throw new Exception(string.Format("unknown option : {0}", arg));
                        }

                        // ここまで来たらオプションですらない引数
                        remains.Add(arg);
                    }
                }
            }

            // Positional words keep their original order.
            return remains.ToArray();
        }

        /// <summary>
        /// Pairs an option's attribute with the property it sets, so one lookup by name gives both
        /// the matching rules and the setter target.
        /// </summary>
        private class OptionAndProperty
        {
            public OptionAttribute Option
            {
                get;
                set;
            }

            public PropertyInfo PropertyInfo
            {
                get;
                set;
            }
        }

        /// <summary>
        /// オプションの説明文を表示
        /// </summary>
        /// <param name="optionsAndProperties">オプション照合用属性</param>
        private static void DisplayHelp(Dictionary<string, OptionAndProperty> optionsAndProperties)
        {

            // ひとまずソート
            List<OptionAttribute> sortedOptions = optionsAndProperties.Select(x => x.Value.Option)
                                                                      .Distinct()
                                                                      .OrderBy(x => x.ShortName)
                                                                      .ToList();

            // 説明文の表示
            sortedOptions.ForEach(x => {
                // オプション表示部分
                StringBuilder sb = new StringBuilder();
                // Distinct drops the second dictionary entry of options that have both names, and
                // the sort by short name fixes the print order. A line looks like "-s,--server
                // hostname[:port]", then a tab and the description.
                sb.Append(x.GetShortName());
                string longName = x.GetLongName();
                if (longName != null)
                {
                    sb.AppendFormat(",{0}", longName);
                }
                if (x.HasArg)
                {
                    // An option that takes a value but has no ArgName is shown with "arg".
                    sb.AppendFormat(" {0}", x.ArgName ?? "arg");
                }
                // 説明文
                sb.Append("\t");
                sb.Append(x.Description ?? string.Empty);

                // 説明文表示
                Console.Out.WriteLine(sb);
            });
        }
    }
}
