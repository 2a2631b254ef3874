/*
 * Contract that asynchronously presents the file at a path for sharing, with a title and a
 * message.
 */
using System.Threading.Tasks;

namespace Core
{
    public interface IShare
    {
        Task Show(string title, string message, string filePath);
    }
}
