using System;
using System.Text;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Debug
{
    private static bool m_Log;

#if (!UNITY_FLASH && !NETFX_CORE)
    public static bool isDebugBuild
    {
        get
        {
           return UnityEngine.Debug.isDebugBuild;
        }
    }
#endif
    public static void Log(object message)
    {
    }

    public static void Log(params object[] message)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < message.Length; ++i)
        {
            builder.Append(message[i].ToString());
            builder.Append(" ");
        }
    }

    public static void Log(object message, Object context)
    {
    }

    public static void LogError(object message)
    {
    }

    public static void LogError(params object[] message)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < message.Length; ++i)
        {
            builder.Append(message[i].ToString());
            builder.Append(" ");
        }
    }

    public static void LogError(object message, Object context)
    {
    }

    public static void LogWarning(object message)
    {
    }


    public static void LogWarning(params object[] message)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < message.Length; ++i)
        {
            builder.Append(message[i].ToString());
            builder.Append(" ");
        }
    }

    public static void LogWarning(object message, Object context)
    {
    }

    public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0.0f, bool depthTest = true)
    {
    }

    public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0.0f, bool depthTest = true)
    {
    }

    public static void Assert(bool condition)
    {

    }

    public static void LogFormat(string format, params object[] args)
    {
    }

    public static int messageMaxLength = 200;

    #region Extended functions

    public static void Log(object message, int size, Color color, Object context = null)
    {
    }

    public static void LogError(object message, int size, Color color, Object context = null)
    {
    }

    public static void LogWarning(object message, int size, Color color, Object context = null)
    {
    }

    /// <summary>
    /// Convert a color32 to its hex representation
    /// </summary>
    /// <param name="color"></param>
    /// <returns></returns>
    public static string ColorToHexString(Color32 color)
    {
        string hex = Convert.ToString(color.r, 16).ToUpper();
        string hex1 = Convert.ToString(color.g, 16).ToUpper();
        string hex2 = Convert.ToString(color.b, 16).ToUpper();
        for (; hex.Length < 2; hex = "0" + hex) { }
        for (; hex1.Length < 2; hex1 = "0" + hex1) { }
        for (; hex2.Length < 2; hex2 = "0" + hex2) { }

        return "#" + hex + hex1 + hex2;
    }

    public static void Break()
    {
    }

    #endregion
}
