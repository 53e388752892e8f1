// Stand-in for XNA Framework's storage namespace: the game names it in a using line and calls
// nothing in it.
namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
    }
}
