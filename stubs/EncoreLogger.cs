// Stand-in for the Encore logging library (Encore.Logger): hands each call on to log4net.
using System;
using log4net;

namespace Encore.Logger
{
    public static class Log
    {
        public static void LogInfo(object message, Type type)
        {
            LogManager.GetLogger(type).Info(message);
        }

        public static void LogDebug(object message, Type type)
        {
            LogManager.GetLogger(type).Debug(message);
        }

        public static void LogDebug(object message, System.Exception exception, Type type)
        {
            LogManager.GetLogger(type).Debug(message, exception);
        }

        public static void LogError(object message, Type type)
        {
            LogManager.GetLogger(type).Error(message);
        }

        public static void LogError(object message, System.Exception exception, Type type)
        {
            LogManager.GetLogger(type).Error(message, exception);
        }
    }
}
