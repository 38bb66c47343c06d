// Stand-in for the MessageBoxManager helper, which no package serves. The real helper hooks the
// system message box to replace its button captions; this one only holds the OK caption, and
// Register and Unregister do nothing, so message boxes keep the system's own OK caption.
namespace System.Windows.Forms
{
    public static class MessageBoxManager
    {
        /// <summary>Caption for the OK button.</summary>
        public static string OK = "OK";

        public static void Register()
        {
        }

        public static void Unregister()
        {
        }
    }
}
