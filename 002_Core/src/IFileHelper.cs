/*
 * Contract that turns a file name into a full path in either of two storage locations.
 */
namespace Core
{
    public interface IFileHelper
    {
        string GetLocalFilePath(string filename);
        string GetPersonalFilePath(string filename);
    }
}
