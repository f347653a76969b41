// Stand-in for PureMVC: a small working replacement, only the calls this game makes.
using System.Collections.Generic;

namespace PureMVC.Interfaces
{
    public interface INotification
    {
        string Name { get; }
        object Body { get; set; }
    }
}

namespace PureMVC.Patterns
{
    using PureMVC.Interfaces;

    public class Notification : INotification
    {
        public string Name { get; }
        public object Body { get; set; }

        public Notification(string name, object body = null) { Name = name; Body = body; }
    }

    public class Mediator
    {
        public string MediatorName;
        public object ViewComponent;

        public Mediator(string mediatorName, object viewComponent)
        {
            MediatorName = mediatorName;
            ViewComponent = viewComponent;
        }

        public virtual IList<string> ListNotificationInterests() => new List<string>();

        public virtual void HandleNotification(INotification notification) { }
    }

    public class Proxy
    {
        public string ProxyName;

        public Proxy() { ProxyName = GetType().Name; }
    }

    public class Facade
    {
        static Facade instance;
        public static Facade Instance => instance ??= new Facade();

        readonly Dictionary<string, Mediator> mediators = new Dictionary<string, Mediator>();
        readonly Dictionary<string, Proxy> proxies = new Dictionary<string, Proxy>();
        readonly Dictionary<string, List<Mediator>> observers = new Dictionary<string, List<Mediator>>();

        // As in PureMVC, a second mediator under a taken name is ignored and interests are read once, here.
        public void RegisterMediator(Mediator mediator)
        {
            if (mediators.ContainsKey(mediator.MediatorName)) return;
            mediators[mediator.MediatorName] = mediator;
            foreach (var name in mediator.ListNotificationInterests())
            {
                if (!observers.TryGetValue(name, out var list)) observers[name] = list = new List<Mediator>();
                list.Add(mediator);
            }
        }

        public Mediator RetrieveMediator(string mediatorName) => mediators.TryGetValue(mediatorName, out var m) ? m : null;

        public bool HasMediator(string mediatorName) => mediators.ContainsKey(mediatorName);

        public void RegisterProxy(Proxy proxy) => proxies[proxy.ProxyName] = proxy;

        public Proxy RetrieveProxy(string proxyName) => proxies.TryGetValue(proxyName, out var p) ? p : null;

        public bool HasProxy(string proxyName) => proxies.ContainsKey(proxyName);

        // Hands the notification to a copy of the interested list, so handlers may register or send more.
        public void SendNotification(string notificationName, object body = null)
        {
            if (!observers.TryGetValue(notificationName, out var list)) return;
            var notification = new Notification(notificationName, body);
            foreach (var mediator in list.ToArray()) mediator.HandleNotification(notification);
        }

        internal static void Reset() { instance = null; }
    }
}
