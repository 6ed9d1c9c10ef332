/*
 * Holds optional begin, update and end callbacks, each run by its virtual method only when set.
 * CheckComplete defaults to returning true.
 */
using System;
using UnityEngine;

namespace Hello.ChainReaction
{    
    public class ChainReactionEvent
    {        
        public Func<bool> CheckComplete = () => { return true; };
        public Action OnBegin;
        public Action OnUpdate;
        public Action OnEnd;

        public virtual void Begin() { if (OnBegin != null) OnBegin(); }
        public virtual void Update() { if (OnUpdate != null) OnUpdate(); }
        public virtual void End() { if (OnEnd != null) OnEnd(); }

    }
}
