/*
 * Loads a Texture2D through nGL.contentManager; on ContentLoadException it logs the message and
 * returns null, while other exceptions pass to the caller.
 */
using System;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace ns.nGL
{
    public class Texture
    {

        public static Texture2D Load(String name)
        {
            Texture2D texture = null;
            try
            {
                texture = nGL.contentManager.Load<Texture2D>(name);
            }
            catch (ContentLoadException e)
            {
                Log.Instance.Error(e.Message);
            }
            return texture;
        }

    }
}
