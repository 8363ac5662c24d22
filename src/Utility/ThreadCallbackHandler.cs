/*
 * Progress callback carrying a key, a message, and the current count out of total.
 */
namespace Transcoding.Utility
{
    public delegate void ThreadCallbackHandler(string key, string message, int current, int total);
}
