// Stand-in for the console's sign-in guide (Microsoft.Xna.Framework.GamerServices), which
// MonoGame does not have. Only the one member the game calls is here; no guide is shown, so it
// hands back no text.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return "";
        }
    }
}
