using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObjectPooling
{
    /// <summary>
    /// Hands out released instances before it creates new ones. Instances in use are active and
    /// under the container; released ones are inactive.
    /// </summary>
    public class ComponentPool<T> where T : Component
    {
        readonly Func<T> create;
        readonly Transform container;
        readonly Stack<T> released = new Stack<T>();

        public ComponentPool(Func<T> create, Transform container)
        {
            this.create = create;
            this.container = container;
        }

        public T GetInstance()
        {
            var instance = released.Count > 0 ? released.Pop() : create();
            instance.transform.SetParent(container);
            instance.gameObject.SetActive(true);
            return instance;
        }

        public void ReleaseInstance(T instance)
        {
            instance.gameObject.SetActive(false);
            released.Push(instance);
        }
    }
}
