/*
 * Holds an error's message and stack trace as two settable text properties.
 */
namespace LANREVO
{
    public class ErrorDetails
    {
        public string Message { get; set; }
        public string StackTrace { get; set; }
    }
}
