using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Example;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// One run of the program as a player starts it: a fresh engine and fresh static state of the game scripts (every
    /// static field cleared, then the static initializers run again),
    /// saves in a scratch folder (kept when a test restarts with the same folder), every printed line collected.
    /// </summary>
    public sealed class Session : IDisposable
    {
        public readonly List<string> Lines = new List<string>();
        public readonly Player Player;
        public readonly string SaveDir;
        readonly bool ownsSaveDir;

        public Session(string scene = "init", string saveDir = null)
        {
            ownsSaveDir = saveDir == null;
            SaveDir = saveDir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(SaveDir);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", SaveDir);
            Environment.SetEnvironmentVariable("HOME", SaveDir);
            Host.Reset();
            foreach (var type in typeof(global::Game.Classes.UserProfileManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                if (type.TypeInitializer != null)
                    type.TypeInitializer.Invoke(null, null);
            }
            Player = new Player(new LineWriter(Lines));
            Player.Start(scene);
        }

        /// <summary>Carries out typed commands as the player would.</summary>
        public Session Run(params string[] commands)
        {
            foreach (var command in commands)
                Player.Execute(command);
            return this;
        }

        /// <summary>The `show` line of an object.</summary>
        public string Show(string path)
        {
            Player.Show(path);
            return Lines.Last();
        }

        public IEnumerable<string> Events(string type)
        {
            return Lines.Where(l => l.StartsWith("event " + type + " ") || l == "event " + type);
        }

        /// <summary>Lines printed from this point on.</summary>
        public int Mark()
        {
            return Lines.Count;
        }

        public IEnumerable<string> Since(int mark)
        {
            return Lines.Skip(mark);
        }

        public void Dispose()
        {
            Host.Reset();
            if (ownsSaveDir)
                try
                {
                    Directory.Delete(SaveDir, true);
                }
                catch (IOException)
                {
                }
        }

        sealed class LineWriter : TextWriter
        {
            readonly List<string> lines;

            public LineWriter(List<string> lines)
            {
                this.lines = lines;
            }

            public override Encoding Encoding
            {
                get { return Encoding.UTF8; }
            }

            public override void WriteLine(string value)
            {
                lines.Add(value);
            }
        }
    }
}
