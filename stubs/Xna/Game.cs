// Stand-in for XNA Framework's game loop: Run opens an 800x600 Windows Forms window and steps the
// game at a fixed 1/60 s, showing the back buffer; RunOneFrame steps it once without a window.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public interface IUpdateable
    {
        bool Enabled { get; }
        event EventHandler EnabledChanged;
        void Update(GameTime gameTime);
        int UpdateOrder { get; }
        event EventHandler UpdateOrderChanged;
    }

    public class GameTime
    {
        public TimeSpan ElapsedGameTime, TotalGameTime, ElapsedRealTime;

        public GameTime(TimeSpan elapsed, TimeSpan total, TimeSpan elapsedReal)
        {
            ElapsedGameTime = elapsed;
            TotalGameTime = total;
            ElapsedRealTime = elapsedReal;
        }
    }

    public class GameServiceContainer : IServiceProvider
    {
        Dictionary<Type, object> services = new Dictionary<Type, object>();
        public void AddService(Type type, object provider) { services[type] = provider; }
        public object GetService(Type type) { return services.ContainsKey(type) ? services[type] : null; }
    }

    public class GameComponent
    {
        public Game Game;
        public GameComponent(Game game) { Game = game; }
        public virtual void Initialize() { }
        public virtual void Update(GameTime gameTime) { }
    }

    public class DrawableGameComponent : GameComponent
    {
        public DrawableGameComponent(Game game) : base(game) { }
        public virtual void Draw(GameTime gameTime) { }
    }

    /// <summary>
    /// A component added once the game is initialized is initialized at once.
    /// </summary>
    public class GameComponentCollection
    {
        internal List<GameComponent> list = new List<GameComponent>();
        Game game;
        internal GameComponentCollection(Game game) { this.game = game; }

        public void Add(GameComponent component)
        {
            list.Add(component);
            if (game.initialized)
                component.Initialize();
        }

        public void Remove(GameComponent component) { list.Remove(component); }
    }

    public class GraphicsDeviceManager : IGraphicsDeviceService
    {
        GraphicsDevice device = new GraphicsDevice();
        public bool IsFullScreen;
        public bool SynchronizeWithVerticalRetrace;

        public GraphicsDeviceManager(Game game)
        {
            game.Services.AddService(typeof(IGraphicsDeviceService), this);
        }

        public GraphicsDevice GraphicsDevice { get { return device; } }

        /// <summary>
        /// IsFullScreen and SynchronizeWithVerticalRetrace are kept but never applied, unlike XNA,
        /// where ApplyChanges puts them into effect.
        /// </summary>
        public void ApplyChanges() { }
    }

    public class Game : IDisposable
    {
        /// <summary>
        /// TicksPerSecond / 60 is 10,000,000 / 60, truncated to 166,666 ticks, a little under 1/60
        /// s.
        /// </summary>
        static readonly TimeSpan step = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
        GameServiceContainer services = new GameServiceContainer();
        GameComponentCollection components;
        internal bool initialized;
        bool started, exiting;
        TimeSpan total, lastReal;
        Stopwatch clock = new Stopwatch();

        public Game() { components = new GameComponentCollection(this); }

        public GameServiceContainer Services { get { return services; } }
        public GameComponentCollection Components { get { return components; } }

        protected virtual void Initialize()
        {
            foreach (GameComponent c in components.list.ToArray())
                c.Initialize();
            initialized = true;
            LoadGraphicsContent(true);
        }

        protected virtual void LoadGraphicsContent(bool loadAllContent) { }
        protected virtual void UnloadGraphicsContent(bool unloadAllContent) { }

        /// <summary>
        /// Every component is updated in the order added; XNA skips disabled ones and orders them
        /// by UpdateOrder.
        /// </summary>
        protected virtual void Update(GameTime gameTime)
        {
            foreach (GameComponent c in components.list.ToArray())
                c.Update(gameTime);
        }

        /// <summary>
        /// Every drawable component is drawn too, with no Visible or DrawOrder check as in XNA.
        /// </summary>
        protected virtual void Draw(GameTime gameTime)
        {
            foreach (GameComponent c in components.list.ToArray())
                if (c is DrawableGameComponent)
                    ((DrawableGameComponent)c).Draw(gameTime);
        }

        public void Exit() { exiting = true; }

        GraphicsDevice Device
        {
            get { return ((IGraphicsDeviceService)services.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice; }
        }

        /// <summary>
        /// Initializes the game on the first call, then runs one Update and Draw of 1/60 s.
        /// </summary>
        public void RunOneFrame()
        {
            if (!started)
            {
                started = true;
                clock.Start();
                Initialize();
            }
            total += step;
            TimeSpan now = clock.Elapsed;
            GameTime gameTime = new GameTime(step, total, now - lastReal);
            lastReal = now;
            Update(gameTime);
            // The back buffer is cleared to black before each Draw, which XNA's game loop does not
            // do itself.
            Device.Clear(ClearOptions.Target, Color.Black, 1.0f, 0);
            Draw(gameTime);
        }

        public void Run()
        {
            using (Form form = new Form())
            {
                form.ClientSize = new System.Drawing.Size(800, 600);
                form.Text = GetType().Assembly.GetName().Name;
                form.KeyPreview = true;
                form.KeyDown += delegate(object s, KeyEventArgs e) { Keyboard.SetKey((Input.Keys)(int)e.KeyCode, true); };
                form.KeyUp += delegate(object s, KeyEventArgs e) { Keyboard.SetKey((Input.Keys)(int)e.KeyCode, false); };
                form.FormClosed += delegate { exiting = true; };
                form.Show();
                while (!exiting)
                {
                    Application.DoEvents();
                    if (exiting)
                        break;
                    RunOneFrame();
                    using (System.Drawing.Graphics g = form.CreateGraphics())
                        g.DrawImage(Device.BackBuffer, 0, 0);
                    // A late frame only skips the sleep; XNA's fixed time step would run extra
                    // Updates to catch up.
                    TimeSpan wait = total - clock.Elapsed;
                    if (wait > TimeSpan.Zero)
                        System.Threading.Thread.Sleep(wait);
                }
            }
            UnloadGraphicsContent(true);
        }

        public void Dispose() { }
    }
}
