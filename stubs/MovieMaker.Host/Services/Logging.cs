// Stand-in for the host's logging and container (MovieMaker.LogFactory,
// MovieMaker.DependencyInjection).
using System;
using System.Diagnostics;
using System.Windows;
using GalaSoft.MvvmLight.Ioc;
using MovieMaker.LogFactory.ITF;

namespace MovieMaker.LogFactory
{
    public enum LogType
    {
        DEBUG,
        INFO,
        Info = INFO,
        Warn,
        ERROR,
        Error = ERROR,
        FATAL
    }

    /// <summary>Writes each line, with its level, to the trace listeners.</summary>
    public class Logger : ILog
    {
        public void Log(LogType type, string message)
        {
            Log(type, message, null);
        }

        public void Log(LogType type, string message, Exception ex)
        {
            Trace.WriteLine($"{DateTime.Now:HH:mm:ss.fff} [{type}] {message}{(ex == null ? "" : Environment.NewLine + ex)}");
        }
    }
}

namespace MovieMaker.LogFactory.ITF
{
    public interface ILog
    {
        void Log(LogType type, string message);

        void Log(LogType type, string message, Exception ex);
    }
}

namespace MovieMaker.DependencyInjection
{
    public static class ApplicationServiceExtensions
    {
        /// <summary>The service that the host registered in the container, or null.</summary>
        public static T GetService<T>(this Application app)
        {
            return SimpleIoc.Default.IsRegistered<T>() ? SimpleIoc.Default.GetInstance<T>() : default(T);
        }
    }
}
