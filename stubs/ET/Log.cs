// Stand-in for ET's Log and IdGenerater.
using System;

namespace ET
{
    public static class Log
    {
        public static void Debug(string msg)
        {
            UnityEngine.Debug.Log(msg);
        }

        public static void Warning(string msg)
        {
            UnityEngine.Debug.LogWarning(msg);
        }

        public static void Error(string msg)
        {
            UnityEngine.Debug.LogError(msg);
        }

        public static void Error(Exception e)
        {
            UnityEngine.Debug.LogError(e.ToString());
        }
    }

    public static class IdGenerater
    {
        private static long sValue;

        // Unique and increasing within a run.
        public static long GenerateId()
        {
            return ++sValue;
        }
    }
}
