/*
 * Abstract base for event handlers: subclasses implement processing with or without an argument
 * and adding plans; HavePlan defaults to false.
 */
namespace DalsarexGame
{
    public abstract  class EventInstance
    {
        public abstract void ProcessInstance();
        public abstract void ProcessInstance(object args);
        public abstract void AddPlan(object gPara);
        
        public virtual bool HavePlan {
            get {
                return false;
            }
        }
    }
}
