/*
 * Global listener registry. Each ProcessEventLister adds itself to a static linked list when
 * constructed and removes itself in Destroy. FireEvent passes each event to every registered
 * listener in registration order.
 */
using System.Collections.Generic;

public class ProcessEventLister {
    protected DalsarexEvent originEvt = null;

    public ProcessEventLister(DalsarexEvent evt) {
        // Registration happens inside the base constructor, before originEvt is assigned.
        DalsarexEventHandler.ResisterEvent(this);
        originEvt = evt;
    }

    public virtual void Destroy() {
        DalsarexEventHandler.UnResisterEvent(this);
    }

    public virtual void ProcessEvent(DalsarexEvent evt) { }
}

public static class DalsarexEventHandler {
    private static System.Collections.Generic.LinkedList<ProcessEventLister> gameEventList = new System.Collections.Generic.LinkedList<ProcessEventLister>();

    public static void ResisterEvent(ProcessEventLister evt) {
        gameEventList.AddLast( evt );
    }

    public static void UnResisterEvent(ProcessEventLister evt) {
		gameEventList.Remove( evt );
    }

    public static void FireEvent( DalsarexEvent evt) {
		LinkedListNode<ProcessEventLister> temp = gameEventList.First;
		while (temp != null) {
			// Next is read before the callback so that a listener can Destroy itself during
			// ProcessEvent without breaking the walk.
			LinkedListNode<ProcessEventLister> next = temp.Next;
			temp.Value.ProcessEvent( evt );
			temp = next;
		}
	}

	public static void Clear(){
		gameEventList.Clear ();
	}
}
