/*
 * Internal contract: takes a string-argument array and returns a bool.
 */
namespace Acars.Client.Windows;

internal interface IUriHandler
{
    bool HandleUri(string[] args);
}
