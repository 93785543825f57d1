/*
 * Holds model instances looked up by type, where a lookup matches the first model assignable to T,
 * subclasses included.
 */
using System.Collections.Generic;

namespace Valmetec.Model
{
    public class ModelCollection
    {
        private List<IModel> _models = new List<IModel>();
        public List<IModel> models
        {
            get { return _models; }
        }

        public void AddModel<T>() where T : IModel, new()
        {
            // An existing model of the type is reset instead of being added again, so repeated
            // AddModel calls do not grow the list.
            foreach(IModel model in _models)
            {
                if (model is T)
                {
                    model.Reset();
                    return;
                }
            }
            _models.Add(new T());
        }

        public void DuplicateModel<T>() where T : IModel, new()
        {
            // Adds another instance only when one already exists; GetDuplicate reaches it by
            // position.
            if (GetModel<T>() != null) _models.Add(new T());
        }

        public void RemoveModel<T>() where T : IModel, new()
        {
            foreach (IModel model in _models)
            {
                if( model is T)
                {
                    // Returning right after Remove keeps the foreach from continuing over the
                    // changed list.
                    _models.Remove(model);
                    return;
                }
            }
        }

        public T GetModel<T>() where T : IModel
        {
            foreach (IModel model in _models)
            {
                if (model is T) return (T)model;
            }
            return default(T);
        }

        public T GetDuplicate<T>(int index) where T : IModel
        {
            foreach (IModel model in _models)
            {
                // The index is decremented only for matching models. Example: with models [A, B,
                // A], GetDuplicate<A>(1) skips the first A and returns the third entry.
                if (model is T && index-- == 0 )
                {
                    return (T)model;
                }
            }
            return default(T);
        }

        public void Dispose()
        {
            for (int i = 0; i < _models.Count; ++i) _models[i].Destroy();
            _models.Clear();
        }
    }
}
