using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace GaldaVel.Client.Transitions
{
    /// <summary>
    /// Moves integer properties of controls (such as Left or Top) from their current values to given ones over the
    /// time of its type, on the UI thread, then raises <see cref="TransitionCompletedEvent"/> once. A transition
    /// started on a property that another one is moving takes it over.
    /// </summary>
    public class Transition
    {
        private const int Interval = 15;

        private static readonly Dictionary<Tuple<object, string>, Transition> _owners = new Dictionary<Tuple<object, string>, Transition>();

        private readonly ITransitionType _type;
        private readonly List<Move> _moves = new List<Move>();
        private readonly Stopwatch _watch = new Stopwatch();
        private Timer _timer;

        public Transition(ITransitionType type)
        {
            _type = type;
        }

        public event EventHandler TransitionCompletedEvent;

        /// <summary>
        /// Moves <paramref name="target"/>, <paramref name="target"/>'s property <paramref name="propertyName"/> to
        /// <paramref name="destinationValue"/> with a new transition of <paramref name="type"/>.
        /// </summary>
        public static void run(object target, string propertyName, object destinationValue, ITransitionType type)
        {
            var transition = new Transition(type);
            transition.add(target, propertyName, destinationValue);
            transition.run();
        }

        public void add(object target, string propertyName, object destinationValue)
        {
            _moves.Add(new Move
            {
                Key = Tuple.Create(target, propertyName),
                Property = target.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance),
                End = Convert.ToInt32(destinationValue),
            });
        }

        /// <summary>
        /// Starts moving from the current values; call on the UI thread.
        /// </summary>
        public void run()
        {
            foreach (var move in _moves)
            {
                move.Start = Convert.ToInt32(move.Property.GetValue(move.Key.Item1, null));
                _owners[move.Key] = this;
            }

            _watch.Start();
            _timer = new Timer { Interval = Interval };
            _timer.Tick += (sender, e) => Step();
            _timer.Start();
            Step();
        }

        private void Step()
        {
            var duration = Math.Max(_type.Duration, 1);
            var fraction = Math.Min(1.0, _watch.Elapsed.TotalMilliseconds / duration);
            foreach (var move in _moves.Where(m => _owners.ContainsKey(m.Key) && _owners[m.Key] == this))
                move.Property.SetValue(move.Key.Item1, move.Start + (int)Math.Round((move.End - move.Start) * fraction), null);

            if (fraction < 1.0 || _timer == null)
                return;

            _timer.Stop();
            _timer.Dispose();
            _timer = null;
            foreach (var move in _moves.Where(m => _owners.ContainsKey(m.Key) && _owners[m.Key] == this))
                _owners.Remove(move.Key);

            var completed = TransitionCompletedEvent;
            if (completed != null)
                completed(this, EventArgs.Empty);
        }

        private sealed class Move
        {
            public Tuple<object, string> Key;
            public PropertyInfo Property;
            public int Start;
            public int End;
        }
    }
}
