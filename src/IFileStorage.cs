/*
 * Moves file contents between named storage and in-memory streams, and turns names into store
 * URIs.
 */
using System.IO;
using System.Threading.Tasks;

public interface IFileStorage
{
    Task SaveStreamAsync(MemoryStream stream, string fileName);
    Task ReadStreamAsync(string fileName, MemoryStream stream);
    string GetStoreUri(string name);
    string FormatStoreUri(string name);
}
