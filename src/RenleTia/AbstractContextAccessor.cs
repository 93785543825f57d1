/*
 * Extension methods that give any IContextAccessor lookups of models and services. The lookups go
 * through the ContextHandler singleton and its current context rather than through the accessor
 * argument. Models are searched first in the shared singleton collection, then in the current
 * context, then in its direct slaves in order. Services are searched in the singleton list first
 * and then in the current context's services, which include all slaves. When nothing matches,
 * default(T) is returned.
 */
using RenleTia;
using Valmetec.Model;
using Valmetec.View;
using Valmetec.Service;

namespace RenleTia
{
    public static class AbstractContextAccessor
    {
        /// <summary>
        /// The first non-null hit wins. For example, if the singleton collection lacks T, the
        /// context lacks T and the second slave holds T, the loop stops at that slave. A current
        /// context is needed once the singleton lookup misses.
        /// </summary>
        public static T GetModel<T>(this IContextAccessor contextAccessor) where T : IModel
        {
            T result = default(T);

            result = ContextHandler.GetInstance().models.GetModel<T>();
            AbstractContext context = ContextHandler.GetInstance().CurrentContext;

            if (result == null)result = context.models.GetModel<T>();

            if (result == null)
            {
                // i holds the slave count and j the index; the loop also stops as soon as result
                // is non-null.
                for(int i = context.slaves.Count,j=0;j<i && result == null;j++)
                {
                    result = context.slaves[j].models.GetModel<T>();
                }
            }
            return result;
        }

        /// <summary>
        /// Same search order as GetModel&lt;T&gt;, but each collection is asked for the duplicate
        /// at index.
        /// </summary>
        public static T GetModel<T>(this IContextAccessor contextAccessor, int index) where T : IModel
        {
            T result = default(T);
            result = ContextHandler.GetInstance().models.GetDuplicate<T>(index);
            AbstractContext context = ContextHandler.GetInstance().CurrentContext;

            if (result == null) result = context.models.GetDuplicate<T>(index);

            if (result == null)
            {
                for (int i = context.slaves.Count, j = 0; j < i && result == null; j++)
                {
                    result = context.slaves[j].models.GetDuplicate<T>(index);
                }
            }
            return result;
        }

        public static bool ModelExists<T>(this IContextAccessor contextAccessor) where T : IModel
        {
            return contextAccessor.GetModel<T>() != null;
        }

        public static bool ModelExists<T>(this IContextAccessor contextAccessor, int index) where T : IModel
        {
            return contextAccessor.GetModel<T>(index) != null;
        }
        /// <summary>
        /// A singleton of type T shadows any context service of the same type, because singletons
        /// are searched first.
        /// </summary>
        public static T GetService<T>(this IContextAccessor contextAccessor) where T: AbstractService
        {
            foreach(AbstractService serv in ContextHandler.GetInstance()._singletonServices)
            {
                if(serv is T) return (T)serv;
            }

            foreach (AbstractService serv in ContextHandler.GetInstance().CurrentContext.services)
            {
                if (serv is T) return (T)serv;
            }
            return default(T);
        }

        /// <summary>
        /// Both the type and serviceId must match, which tells apart several services of one type
        /// bound with BindService&lt;T&gt;(int).
        /// </summary>
        public static T GetService<T>(this IContextAccessor contextAccessor, int id) where T : AbstractService
        {
            foreach (AbstractService serv in ContextHandler.GetInstance()._singletonServices)
            {
                if (serv is T && serv.serviceId == id) return (T)serv;
            }

            foreach (AbstractService serv in ContextHandler.GetInstance().CurrentContext.services)
            {
                if (serv is T && serv.serviceId == id) return (T)serv;
            }
            return default(T);
        }
    }
}
