/*
 * Holds the two shared sentinel formats and a process-wide cache of parsed formats keyed by
 * pattern string. getFormat first checks the cache, then an optional user parser, then
 * FormatParser with errors ignored, and stores the result.
 */
using System;
using System.Collections.Concurrent;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.DigitalStyle
{
	public class Formats {
        public interface IUserFormatParser
        {
            Format parse(String pattern);
        };
		public static readonly Format ERROR_FORMAT;
		public static readonly Format DEFAULT_FORMAT;
		private static readonly ConcurrentDictionary<string,object> _formats = new ConcurrentDictionary<string, object>();
		private static IUserFormatParser _userFormater = null;
		
		/// <summary>
		/// ERROR_FORMAT and DEFAULT_FORMAT are told apart by reference, so isErrorFormat and
		/// isDefaultFormat compare identity, not content.
		/// </summary>
		static Formats() {
			ERROR_FORMAT = new CompositeFormat();
			DEFAULT_FORMAT = new CompositeFormat();
			((CompositeFormat)DEFAULT_FORMAT).AddFormat(GeneralFormat.defaultInstance);
		}

		public static bool isErrorFormat(Format format) {
			return (format == ERROR_FORMAT);
		}

		public static bool isDefaultFormat(Format format) {
			return (format == DEFAULT_FORMAT);
		}

		public static void setUserFormatParser(IUserFormatParser userParser)
		{
            _userFormater = userParser;
		}

        public static void addFormat(string pattern,Format format)
        {
            _formats[pattern] = format;
        }

		/// <summary>
		/// Because FormatParser runs with ignoreError set, an invalid pattern is cached as
		/// DEFAULT_FORMAT. A null stored through addFormat counts as a miss here, and a null
		/// pattern makes TryGetValue throw.
		/// </summary>
		public static Format getFormat(String pattern) 
        {
            Format format = null;
            object o = null;
            _formats.TryGetValue(pattern, out o);
            if (null==o)
            {
                if (_userFormater!=null)
                    format = _userFormater.parse(pattern);
                if (format == null)
                    format = new FormatParser().parse(pattern, true);               
                if (!_formats.ContainsKey(pattern))
                {
                    _formats[pattern] = format;
                }
            }
            else
                format = (Format)o;

            return format;
		}
	}
}
