using System.Collections.Generic;

namespace BRASATEC.Desktop.Application.Abstractions
{
    public enum ErrorQueryType
    {
        Warning,
        Critical,
    }

    /// <summary>
    /// One problem found when an object is checked before it is used.
    /// </summary>
    public class ErrorQueryInfo
    {
        public ErrorQueryInfo(ErrorQueryType type, string message)
        {
            Type = type;
            Message = message;
        }

        public ErrorQueryType Type { get; }

        public string Message { get; }

        public override string ToString() => Message;
    }

    public class ErrorQueryList : List<ErrorQueryInfo>
    {
        public void Add(ErrorQueryType type, string message) => Add(new ErrorQueryInfo(type, message));
    }

    /// <summary>
    /// An object that can list what is wrong with it; the context is up to the implementer.
    /// </summary>
    public interface ISupportErrorQueries
    {
        IEnumerable<ErrorQueryInfo> QueryErrors(params object[] context);
    }
}
