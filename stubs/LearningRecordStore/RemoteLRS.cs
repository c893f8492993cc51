// Stand-in for the course's learning record store, an xAPI ("Tin Can") server that can't be had
// here. Not that server: it keeps the state documents in this process, for its life, under the
// activity, the player and the state id, and gives them back.
using System.Collections.Generic;

namespace LearningRecordStore
{
    public class RemoteLRS
    {
        static readonly Dictionary<(string activityId, string agent, string stateId), string> states =
            new Dictionary<(string, string, string), string>();

        public void SaveState(string activityId, string agent, string stateId, string document)
        {
            lock (states) states[(activityId, agent, stateId)] = document;
        }

        /// <summary>The document stored under that id, or null when there is none.</summary>
        public string RetrieveState(string activityId, string agent, string stateId)
        {
            lock (states) return states.TryGetValue((activityId, agent, stateId), out var document) ? document : null;
        }
    }
}
