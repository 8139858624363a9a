/*
 * Reports exceptions and assertion messages. It passes them to BattleCore._errorFunc when one is
 * set; otherwise it appends UTF-8 text files under a Log folder in the working directory. The
 * static Global methods and the instance methods do the same work, and the static _isErrorLog flag
 * turns all four off at once. Assert reports name the method that called the logging method and
 * the type given by its ReflectedType.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics;

namespace BattleCoreDll
{
    public class ErrorLog
    {
        /// <summary>
        /// Shared by all instances and the static methods; false makes every logging call return
        /// immediately.
        /// </summary>
        static public bool _isErrorLog = true;

        static public void GlobalExceptionLog(Exception e)
        {
            if (_isErrorLog == false)
            {
                return;
            }

            // With a callback registered nothing goes to disk; the callback gets the short time, a
            // newline and the exception text as a char array.
            if (BattleCore._errorFunc != null)
            {
                string text = string.Format("{0}\n{1}", DateTime.Now.ToShortTimeString(), e.ToString());

                BattleCore._errorFunc(text.ToCharArray());
            }
            else
            {
                // Creates the Log folder beneath the current directory if it is missing, before
                // the file is opened.
                DirectoryInfo dirInfo = new DirectoryInfo(".\\Log");

                if( dirInfo.Exists == false )
                {
                    dirInfo.Create();
                }

                // One exception file per day, named by the current culture's long date string and
                // appended to across calls.
                string filename = string.Format("./Log/{0}.txt", DateTime.Now.ToLongDateString());

                // FileMode.Append creates the file if absent and positions writes at its end, so
                // earlier entries are kept.
                FileStream fs = new FileStream(filename, FileMode.Append, System.IO.FileAccess.Write);

                StreamWriter _wr = new StreamWriter(fs, Encoding.UTF8);

                _wr.WriteLine(DateTime.Now.ToShortTimeString());

                _wr.WriteLine(e.ToString()); 

                _wr.WriteLine();

                _wr.Flush();

                _wr.Close();

                fs.Close();

            }

        }

        static public void GlobalAssertLog(string log)
        {
            if (_isErrorLog == false)
            {
                return;
            }

            // desc : 스텍 트레이스
            StackTrace stackTrace = new StackTrace();
            // frames[0] is this method and frames[1] is its caller, so the report names the code
            // that asked for the log.
            StackFrame[] frames = stackTrace.GetFrames();

            if (BattleCore._errorFunc != null)
            {
                string text = string.Format("{0}\n{1}:{2}\n{3}", DateTime.Now.ToShortTimeString(), ((System.Reflection.MemberInfo)frames[1].GetMethod()).Name, ((System.Reflection.MemberInfo)frames[1].GetMethod()).ReflectedType.ToString(), log);

                BattleCore._errorFunc(text.ToCharArray());
            }
            else
            {
                DirectoryInfo dirInfo = new DirectoryInfo(".\\Log");

                if (dirInfo.Exists == false)
                {
                    dirInfo.Create();
                }

                // Assert files are split by date and hour; an assert at hour 14 goes to the file
                // ending in _14_Assert.txt.
                string filename = string.Format("./Log/{0}_{1}_Assert.txt", DateTime.Now.ToLongDateString(), DateTime.Now.Hour);

                FileStream fs = new FileStream(filename, FileMode.Append, System.IO.FileAccess.Write);

                StreamWriter _wr = new StreamWriter(fs, Encoding.UTF8);

                _wr.WriteLine(DateTime.Now.ToShortTimeString());

                _wr.WriteLine(string.Format("{0}:{1}", ((System.Reflection.MemberInfo)frames[1].GetMethod()).Name, ((System.Reflection.MemberInfo)frames[1].GetMethod()).ReflectedType.ToString()));

                _wr.WriteLine(log);

                _wr.WriteLine();

                _wr.Flush();

                _wr.Close();

                fs.Close();

            }

        }

        /// <summary>
        /// Same output as GlobalExceptionLog; the class holds no instance state, so any instance
        /// behaves alike.
        /// </summary>
        public void ExceptionLog(Exception e)
        {
            if (_isErrorLog == false)
            {
                return;
            }

            if (BattleCore._errorFunc != null)
            {
                string text = string.Format("{0}\n{1}", DateTime.Now.ToShortTimeString(), e.ToString());

                BattleCore._errorFunc(text.ToCharArray());
            }
            else
            {
                DirectoryInfo dirInfo = new DirectoryInfo(".\\Log");

                if (dirInfo.Exists == false)
                {
                    dirInfo.Create();
                }

                string filename = string.Format("./Log/{0}.txt", DateTime.Now.ToLongDateString());

                FileStream fs = new FileStream(filename, FileMode.Append, System.IO.FileAccess.Write);

                StreamWriter _wr = new StreamWriter(fs, Encoding.UTF8);

                _wr.WriteLine(DateTime.Now.ToShortTimeString());

                _wr.WriteLine(e.ToString());

                _wr.WriteLine();

                _wr.Flush();

                _wr.Close();

                fs.Close();

            }

        }

        /// <summary>
        /// Same output as GlobalAssertLog. AIController uses it for failed checks, such as an
        /// unknown skill id in SearchTarget.
        /// </summary>
        public void AssertLog(string log)
        {
            if (_isErrorLog == false)
            {
                return;
            }

            // desc : 스텍 트레이스
            StackTrace stackTrace = new StackTrace();
            StackFrame[] frames = stackTrace.GetFrames();

            if (BattleCore._errorFunc != null)
            {
                string text = string.Format("{0}\n{1}:{2}\n{3}", DateTime.Now.ToShortTimeString(), ((System.Reflection.MemberInfo)frames[1].GetMethod()).Name, ((System.Reflection.MemberInfo)frames[1].GetMethod()).ReflectedType.ToString(), log);

                BattleCore._errorFunc(text.ToCharArray());
            }
            else
            {
                DirectoryInfo dirInfo = new DirectoryInfo(".\\Log");

                if (dirInfo.Exists == false)
                {
                    dirInfo.Create();
                }

                // The same date-and-hour naming as GlobalAssertLog, so static and instance asserts
                // from the same hour share one file.
                string filename = string.Format("./Log/{0}_{1}_Assert.txt", DateTime.Now.ToLongDateString(), DateTime.Now.Hour);

                FileStream fs = new FileStream(filename, FileMode.Append, System.IO.FileAccess.Write);

                StreamWriter _wr = new StreamWriter(fs, Encoding.UTF8);

                _wr.WriteLine(DateTime.Now.ToShortTimeString());

                _wr.WriteLine(string.Format("{0}:{1}", ((System.Reflection.MemberInfo)frames[1].GetMethod()).Name, ((System.Reflection.MemberInfo)frames[1].GetMethod()).ReflectedType.ToString()));

                _wr.WriteLine(log);

                _wr.WriteLine();

                _wr.Flush();

                _wr.Close();

                fs.Close();

            }

        }
    }
}
