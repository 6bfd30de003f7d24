/*
 * Two plain message types, each carrying an enabled flag and a guid.
 */
using Game.Classes;

namespace Game.Classes
{
    public class SetEnableEvent
    {
        public bool enabled;
        public string guid;
    }

    public class SetArrorEvent
    {
        public bool enabled;
        public string guid;
    }
}
