/*
 * Declares an empty class with no fields, properties or methods.
 */
namespace Transcoding.ClassLib.Entity
{
   public class DownloadTask
    {
    }
}
