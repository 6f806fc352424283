namespace Noodle {

    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Stack of what the back key does: the top entry's action runs; actions pop their own entry.
    /// </summary>
    public static class NoodleBackHandler {

        public enum State {
            TITLE_SCREEN,
            OVERLAY_POPUP,
            MORE_GAMES
        }

        class Entry {
            public State state;
            public Action backAction;
        }

        static readonly List<Entry> s_stack = new List<Entry>();

        public static void SetStateWithDelegate(State state, Action backAction) {
            s_stack.Add(new Entry { state = state, backAction = backAction });
        }

        public static void PopStack() {
            if (s_stack.Count > 0) {
                s_stack.RemoveAt(s_stack.Count - 1);
            }
        }

        /// <summary>
        /// Called when the back key is pressed; nothing happens while the stack is empty.
        /// </summary>
        public static void HandleBackKey() {
            if (s_stack.Count > 0) {
                s_stack[s_stack.Count - 1].backAction();
            }
        }
    }
}
