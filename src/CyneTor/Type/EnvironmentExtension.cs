/*
 * Extension methods that ignore their Environment argument and look everything up through the
 * ContextHandler singleton. GetModel searches the global models first, then the current context's
 * models, then each slave context in turn, and returns the first match or default. GetService
 * checks singleton services before the current context's services and matches with an is test, so
 * an instance of a subclass also satisfies a request for its base type.
 */
using Fentanor.AI.Core.Msa;
using RenleTia;
using Valmetec.Model;
using Valmetec.Service;

namespace CyneTor.Type
{
    public static class EnvironmentExtension
    {
        public static T GetModel<T>(this Environment environment) where T : IModel
        {
            T model = default(T);
            model = ContextHandler.GetInstance().models.GetModel<T>();

            AbstractContext context = ContextHandler.GetInstance().CurrentContext;
            if (model == null)
			{
                model = context.models.GetModel<T>();
			}

            if(model == null)
			{
                int slavesCount = context.slaves.Count;
                // The loop stops as soon as any slave yields a model, so earlier slaves take
                // precedence.
                for (int i = 0; i < slavesCount && model == null; i++)
                {
                    model = context.slaves[i].models.GetModel<T>();
                }
            }

            return model;
        }

		public static bool ModelExists<T>(this Environment environment) where T : IModel
		{
			return GetModel<T>(environment) != null;
		}

        public static T GetService<T>(this Environment environment) where T : AbstractService
        {
            foreach (AbstractService service in ContextHandler.GetInstance().singletonServices)
            {
                if (service is T)
                {
                    return (T)service;
                }
            }

            foreach (AbstractService service in ContextHandler.GetInstance().CurrentContext.services)
            {
                if (service is T)
                {
                    return (T)service;
                }
            }

            return default(T);
        }
    }
}
