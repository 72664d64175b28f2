/*
 * Base for per-component databus writers: Create builds a writer of the concrete type through its
 * parameterless constructor and hands it the component, Inject supplies the bus, and Write wraps a
 * value in a DatabusObject under a channel and key, so Inject must run before Write.
 */
namespace Dalvovo.Application.PS.Services
{
    public abstract class ComponentWriter<TComponent, TClass> 
        where TClass : ComponentWriter<TComponent, TClass>, new() 
        where TComponent : class
    {
        protected TComponent _component;
        protected IDatabusService _databusService;

        public virtual void Inject(IDatabusService databusService)
        {
            _databusService = databusService;
        }

        private void Inject(TComponent component)
        {
            _component = component;
        }

        public static TClass Create(TComponent component)
        {
            // A null component yields no writer at all, so callers receive null instead of a
            // writer whose steps would read a null component.
            if (component == null)
            {
                return null;
            }

            var writer = new TClass();
            writer.Inject(component);
            
            return writer;
        }

        protected void Write<T>(DatabusChannel channel, DataBusKey key, T value)
        {
            _databusService.Write(channel, key, new DatabusObject(channel, key, value));
        }
    }
}
