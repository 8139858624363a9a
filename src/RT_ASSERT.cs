/*
 * Diagnostics stubs: assert, log and message-box calls do nothing, and the two-argument MessageBox
 * always answers false. Only Log writes anything.
 */
using UnityEngine;
using System.IO;
using System;

public class RT_ASSERT
{
	// Assert is unnecessary
    public static void Assert(bool test, string assertString)
    {
        return;
    }

    public static void DebugMsg(object message) { }
    public static void LogWarning(object message) 
    {
    }
    public static void LogError(object message)
    { 
    }
    public static void LogException(Exception exception)
    { 
    }

    public static void MessageBox(string strMessage) { return; }
    public static bool MessageBox(string strMessage, string strCancel) { return false; }

    public static void Log(string strMsg)
    {
        // Appends to a per-day file named yyyyMMdd.LOG in the working directory and prefixes each
        // line with the time, where hh is the 12-hour clock hour.
        string strHeader = ".LOG";

        DateTime date = DateTime.Now;
        string strDay = date.ToString("yyyyMMdd");
        string strPath = string.Format("{0}{1}", strDay, strHeader);

        StreamWriter tw = File.AppendText(strPath);

        string strLog = string.Format("{0}: {1}", date.ToString("hhmmss"), strMsg);
        tw.WriteLine(strLog);

        tw.Close();
    }

}
