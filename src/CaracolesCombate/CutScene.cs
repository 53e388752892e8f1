/*
 * Runs a timed cut scene: Say queues dialogue events on a timeline, Update advances a clock in
 * seconds and ticks every event whose window contains the current time, and Draw renders the
 * scene's GUI, which holds one text element that starts out empty.
 */
using System.Collections.Generic;
using ns.gui;
using Microsoft.Xna.Framework;

namespace CaracolesCombate {
    public class CutScene {
        List<Event> events;
        float time;
        Text text;
        GUI gui;

        public CutScene() {
            time = 0;
            gui = new GUI();
            text = new Text("", new Vector2(0,0));
            gui.Add(text);

            events = new List<Event>();
        }
        public void Say(string who, string text, float start, float duration) {
            SayEvent e = new SayEvent(who, text, start, duration);
            events.Add(e);
        }

        public void MoveCamera(Vector3 position, Vector3 target, float start, float duration) {
            
        }

        public void Update(GameTime gameTime) {
            time += (float)gameTime.ElapsedGameTime.TotalSeconds;
            foreach (Event e in events) {
                // Both ends are inclusive, so an event starting at 2 with duration 1 is ticked for
                // any clock value from 2 through 3. Events are never removed, and all overlapping
                // ones are ticked.
                if (time >= e.start && time <= e.start + e.duration) {
                    e.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
                }
            }
        }

        public void Draw() {
            gui.Draw();
        }

        class Event
        {
            public float start;
            public float duration;
            /// <summary>
            /// Set at construction and cleared by the first Update call that reaches this base
            /// method.
            /// </summary>
            bool first;
            public Event()
            {
                first = true;
            }
            public virtual void Update(float seconds) {
                if(first) {
                    first = false;
                }
            }
        }

        class SayEvent : Event {
            
            string who;
            string text;
            public SayEvent(string who, string text, float start, float duration) {
                this.who = who;
                this.text = text;
                this.start = start;
                this.duration = duration;
            }
            public override void Update(float seconds) {
                base.Update(seconds);
            }
        }
    }
}
