/*
 * Parses LRC lyric lines into an LrcMainModel. Tag lines fill header fields through SplitInfo.
 * Other lines become words with a time in milliseconds, or -1 when untimed, and text made
 * full-width by ToSBC. After parsing, the offset is added to every time and IsLrcForamt is set.
 * The first word is then taken as the title, and the first empty word and "NaN" words are dropped.
 * Any exception yields an empty model.
 */
using MusicPlayer.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;

namespace SELMELIO.ZalreMex.Extensions
{
    public class LrcHelper
    {


        /// <summary>
        /// 读取Lrc字符串序列为Model
        /// </summary>
        /// <param name="lines">Lrc格式字符串序列</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LrcMainModel ReadLrcString(List<string> lines, string title = "")
        {
            LrcMainModel result = new LrcMainModel();
            try
            {
                foreach (var item in lines)
                {
                    // Header tags are matched by prefix; a title set here is replaced later by the
                    // first lyric line whenever there is one.
                    if (item.StartsWith("[ti:"))
                    {
                        result.Title = SplitInfo(item);
                    }
                    else if (item.StartsWith("[ar:"))
                    {
                        result.Artist = SplitInfo(item);
                    }
                    else if (item.StartsWith("[al:"))
                    {
                        result.Album = SplitInfo(item);
                    }
                    else if (item.StartsWith("[by:"))
                    {
                        result.LrcBy = SplitInfo(item);
                    }
                    else if (item.StartsWith("[offset:"))
                    {
                        result.Offset = SplitInfo(item).ToDouble(0d);
                    }
                    else
                    {
                        // The trailing alternative matches any line; a line counts as timed only
                        // when its time tag was found (else it is kept as untimed text).
                        Regex r = new Regex(@"^\[(\d+:\d+[.:]*\d*?)\](.*)|\s*$", RegexOptions.Compiled); //正则表达式例子[02:37.741]沼泽地上，苍翠如茵
                        MatchCollection mc = r.Matches(item);
                        bool CanMatch = mc.Count > 0 && mc[0].Groups[1].Success;
                        //ref：TimeSpan结构体 https://msdn.microsoft.com/zh-cn/library/system.timespan.aspx
                        double time = CanMatch ? (TimeSpan.Parse("00:00:" + mc[0].Groups[1].Value)).TotalMilliseconds : -1;
                        // An untimed line keeps the whole raw line as its text.
                        string text = CanMatch ? mc[0].Groups[2].Value : item;
                        result.Words.Add(new LrcWordModel()
                        {
                            LrcText = ToSBC(text),
                            Time = time,
                        });
                    }
                }
                //再次处理关于Offset的情况 
                result.Words.ForEach(p => p.Time += result.Offset);
                //处理当前移动端出现的格式问题
                result.IsLrcForamt = !result.Words.All(p => p.Time < 0);
                //第一行为歌曲标题，替换标题
                if (result.Words.FirstOrDefault() != null)
                {
                    // The first word's text overrides any [ti:] title. After that only the first
                    // word with empty text is removed; when there is none, Remove gets null and
                    // removes nothing.
                    result.Title = result.Words[0].LrcText;
                    result.Words.RemoveAt(0);
                    LrcWordModel tempModel = result.Words.FirstOrDefault(p => p.LrcText == string.Empty);
                    result.Words.Remove(tempModel);
                }
                //再次移除 测试情况下，返回了空Lrc，故进行判断，目前已知：“内心的声音”，Praise，“水上人家的女儿”等等都出现为空的情况
                result.Words = result.Words.Where(p => p.LrcText != "NaN").ToList();
                return result;
            }
            catch (Exception)
            {
                // Any exception, including a null lines list, discards the partial result.
                return new LrcMainModel();
            }

        }

        /// <summary>
        /// 转SBC 解决半角字符显示问题
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToSBC(string input)
        {
            //半角转全角：
            char[] c = input.ToCharArray();
            for (int i = 0; i < c.Length; i++)
            {
                // The half-width brackets 91 and 93 are left as they are.
                if (c[i] == 91 || c[i] == 93)//括号特殊处理
                {
                    continue;
                }

                if (c[i] == 32)
                {
                    // A space (32) becomes the ideographic space 12288.
                    c[i] = (char)12288;
                    continue;
                }
                // Other characters below 127 move up by 65248, so 'A' (65) becomes 65313;
                // characters of 127 and above are unchanged.
                if (c[i] < 127)
                    c[i] = (char)(c[i] + 65248);
            }
            return new string(c);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string SplitInfo(string line)
        {
            // Takes the text after the first colon and trims any trailing ']', so "[offset:500]"
            // gives "500".
            return line.Substring((line.IndexOf(":") + 1)).TrimEnd(']');
        }
    }
}
