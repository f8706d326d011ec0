/*
 * Contract for string key/value configuration stores that can also load from and save to a path.
 */
namespace Branetor.Common
{
    public interface IConfigSource
    {
        bool Get(string key, out string value);
        bool Set(string key, string value);

        void Clear(string key);
        bool Exists(string key);

        bool Import(string path);
        bool Export(string path);
    }
}
