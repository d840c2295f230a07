/*
 * Declares, inside a static class, a private record that pairs a stepping routine (an IEnumerator)
 * with a Func<bool> completion test and a ContinueWith action.
 */
using System;
using System.Collections;

namespace GameAnalyticsSDK
{
    public static class GA_ContinuationManager
    {
        private class EditorCoroutine
        {
            public EditorCoroutine(IEnumerator routine, Func<bool> done)
            {
                this.Routine = routine;
                this.Done = done;
            }
            public IEnumerator Routine 
            {
                get;
                private set;
            }
            public Func<bool> Done
            {
                get;
                private set;
            }
            /// <summary>
            /// The constructor does not set this private-setter property, so it stays null unless
            /// assigned inside the class.
            /// </summary>
            public Action ContinueWith
            {
                get;
                private set;
            }
        }
    }
}
