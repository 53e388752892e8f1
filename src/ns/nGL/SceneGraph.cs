/*
 * Owns the scene root, camera, sky box and shadow resources, and renders a frame in passes.
 * SetDevice must be called before drawing to create the render targets, and shadowMapEffect must
 * be set before Draw. Draw first renders a depth map from a fixed light direction, then, when
 * nGL.shadowDetail is above zero, a screen-sized shadow image. It finally draws the sky box and
 * the root group, with the resulting texture placed in the shared State.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ns.nGL
{
    public class SceneGraph
    {
        public GraphicsDevice device;
        public Camera camera;
        public Group root;
        public Effect shadowMapEffect;
        public List<Light> lights;

        // Shadow
        Texture2D shadowMapTexture;
        Texture2D shadowTexture;
        Texture2D glowTexture;
        RenderTarget2D renderShadowMapTarget;
        RenderTarget2D renderShadowTarget;
        DepthStencilBuffer shadowDepthStencilBuffer;
        Matrix lightViewProjection;
        public Vector3 position;
        public Viewport viewport;

        public SkyBox skyBox;

        List<Renderable> renderables;

        void Add(Renderable r)
        {
            renderables.Add(r);
        }


        public SceneGraph()
        {
            root = new Group();
            skyBox = new SkyBox();

            camera = new Camera();

            device = null;
        }

        public void Cull()
        {
        }

        public Node Search(string tag)
        {
            return null;
        }

        public void Remove(Node node)
        {
            // Only direct children of root are considered for removal.
            root.children.Remove(node);
        }

        public void SetDevice(GraphicsDevice device)
        {
            // Only the first device is kept; later calls change nothing.
            if (this.device != null)
                return;

            this.device = device;

            // Shadow
            int shadowDetail = 2048;

            // A 2048-square single-channel float target holds light depth, paired with a
            // depth-stencil buffer of the same size that is swapped in while the shadow map is
            // drawn.
            renderShadowMapTarget = new RenderTarget2D(device, shadowDetail, shadowDetail, 1, SurfaceFormat.Single);
            shadowDepthStencilBuffer = new DepthStencilBuffer(device, shadowDetail, shadowDetail, DepthFormat.Depth24Stencil8);

            // The device viewport at this moment is saved; Draw restores it, and the screen shadow
            // target takes its size.
            viewport = device.Viewport;
           
            renderShadowTarget = new RenderTarget2D(device, viewport.Width, viewport.Height, 1, SurfaceFormat.Color);

        }

        public void Draw()
        {
            DrawShadowMap();

            device.Viewport = viewport;

            device.RenderState.ScissorTestEnable = true; 
            device.ScissorRectangle = new Rectangle(viewport.X, viewport.Y, viewport.Width, viewport.Height);
            // Only depth is cleared here; color is left as it is.
            device.Clear(ClearOptions.DepthBuffer, Color.White, 1.0f, 0);

            // Setup
            State state = new State();
            state.Projection = camera.projectMatrix;
            state.View = camera.modelViewMatrix;
            state.World = Matrix.Identity;
            state.device = device;
            state.camera = camera;

            // The shadow map is the default shadow texture, and it is replaced by the screen
            // shadow image when that pass runs.
            state.shadowTexture = shadowMapTexture;
            state.lightViewProjection = lightViewProjection;

            if (nGL.shadowDetail > 0)
            {
                device.SetRenderTarget(0, renderShadowTarget);
                root.DrawShadow(state);
                device.ResolveRenderTarget(0);
                shadowTexture = renderShadowTarget.GetTexture();
                state.shadowTexture = shadowTexture;
                device.SetRenderTarget(0, null);
            }

            // The viewport and scissor are set again after the render-target switch, before the
            // visible pass.
            device.Viewport = viewport;
            device.RenderState.ScissorTestEnable = true;
            device.ScissorRectangle = new Rectangle(viewport.X, viewport.Y, viewport.Width, viewport.Height);
            skyBox.Draw(state);
            root.Draw(state);
            
            device.RenderState.ScissorTestEnable = false;
        }


        public void DrawShadowMap()
        {
            State state = new State();
            Vector3 lightDirection = new Vector3(0.52981f, -0.319427f, 0.785664f);

            // Orthographic light projection covering 200 by 200 units from depth 1 to 500; the eye
            // sits 100 units back along the light direction from position and looks at position.
            state.Projection = Matrix.CreateOrthographic(200, 200, 1, 500);
            state.View = Matrix.CreateLookAt(position - 100 * lightDirection, position, Vector3.Up);
            state.lightViewProjection = state.View * state.Projection;
            // Saved so that Draw can hand the same light view-projection to the shadow pass.
            lightViewProjection = state.lightViewProjection;
            state.World = Matrix.Identity;
            state.device = device;
            state.camera = camera;
            state.effect = shadowMapEffect;

            shadowMapEffect.CurrentTechnique = shadowMapEffect.Techniques["ShadowMap"];
            shadowMapEffect.Parameters["xLightWorldViewProjection"].SetValue(camera.modelViewMatrix * camera.projectMatrix);
            shadowMapEffect.Parameters["xMaxDepth"].SetValue(256f);

            // The current depth buffer is swapped for the 2048 one and restored at the end, and
            // the viewport is set to cover the full 2048 target.
            DepthStencilBuffer current = device.DepthStencilBuffer;
            device.DepthStencilBuffer = shadowDepthStencilBuffer;
            device.SetRenderTarget(0, renderShadowMapTarget);
            device.RenderState.ScissorTestEnable = false;

            Viewport viewport = device.Viewport;
            viewport.X = 0;
            viewport.Y = 0;
            viewport.Width = 2048;
            viewport.Height = 2048;
            device.Viewport = viewport;
            // Clearing to white with depth 1 gives the map its farthest value wherever nothing is
            // drawn; the map is cleared and resolved even when shadowDetail is zero.
            device.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.White, 1.0f, 0);

            if (nGL.shadowDetail > 0)
                root.DrawShadowMap(state);
            device.ResolveRenderTarget(0);
            shadowMapTexture = renderShadowMapTarget.GetTexture();

            device.SetRenderTarget(0, null);
            device.DepthStencilBuffer = current;
        }
    }
}
