/*
 * Asynchronous yes-or-no check taking a domain, action, key and owner.
 */
using System.Threading.Tasks;

public interface IAccessChecker
{
    Task<bool> CheckAccessAsync(string domain, string action, string key, string owner);
}
