using System;
using System.Collections.Generic;

using UnityEngine;


namespace Beldero.Utils
{
	public class Pool<T> : Pool where T : class
	{
		// Number of "inactive" objects to keep in reserve so they don't keep getting
		// destroyed and created over and over again.
		private int _capacity;
		public override int capacity
		{
			get { lock(_lock) {
				return _capacity;
			} }
			set { lock(_lock) {
				bool preallocate = (value > 0);
				_capacity = Mathf.Abs(value);
				int delta_capacity = _capacity - this.count;
				if(delta_capacity > 0) {
					// Instantly add inactive objects
					if(preallocate) {
						Preallocate(delta_capacity);
					}
				} else if(delta_capacity < 0 && decay <= 0) {
					// Instantly remove inactive objects
					Clear(-delta_capacity, 0);
				}
			} }
		}
		private void Preallocate(int n)
		{
			for(int i = 0; i < n; i++) {
				this.inactive.AddLast(gate.Create());
			}
		}

		// Subset of inactive pool objects to remove on a timer per frame.
		private float _decay = 0;
		public override float decay
		{
			get { return _decay; }
			set  {
				_decay = value;
				// Let the `PoolManager` singleton object handle the decay on its next
				// update.
				PoolManager.RegisterDecay(this);
			}
		}
		public override void Clear(int n_inactive = -1, int n_active = 0)
		{
			lock(_lock) {
				ClearList(inactive, n_inactive);
				ClearList(active, n_active);
			}
		}
		private void ClearList(LinkedList<T> list, int n)
		{
			n = (n < 0) ? list.Count : Mathf.Min(n, list.Count);
			for(int i = 0; i < n; i++) {
				T obj = list.Last.Value;
				gate.Destroy(obj);
				list.RemoveLast();
				if(active_map != null) active_map.Remove(obj);
			}
		}
		public override int count
    {
      get {
				lock(_lock) {
					return active.Count + inactive.Count;
				}
      }
    }
		public override int countActive
    {
      get {
				lock(_lock) {
					return active.Count;
				}
      }
    }
		// When enabled, every call to `Take` and most calls to `Release` will be done in constant
		// time. Otherwise, these are linear in the number in the active set. Disabled by
		// default to save memory.
		public bool fastSearch
		{
			get {
				lock(_lock) {
					return active_map != null;
				}
			}
			set {
				lock(_lock) {
					if(value && active_map == null) {
						active_map = new Dictionary<T, LinkedListNode<T>>(active.Count);
						for(var node = active.First; node != null; node = node.Next) {
							active_map[node.Value] = node;
						}
					} else if(!value && active_map != null) {
						active_map = null;
					}
				}
			}
		}

		public Gate gate {get; protected set;}

		public Pool(Gate gate, string name = null, int capacity = 0, float decay = 0, bool clear = true, bool fast = false, float decayThreshold = 0.75f)
		{
			_lock = active;
			this.gate = gate;
			this.name = (name != null) ? name : typeof(T).ToString();
			this.decay = decay;
			this.capacity = capacity;
			this.autoClear = clear;
			this.fastSearch = fast;
			this.decayThreshold = decayThreshold;
			PoolManager.Register(this);
		}
    public IEnumerable<T> Taken
    {
      get {
				lock(_lock) {
					for(var node = this.active.First; node != null; node = node.Next) {
						yield return node.Value;
					}
				}
      }
    }

		// Should only be called within `lock(_lock)` blocks.
		private LinkedListNode<T> AddActive(T obj)
		{
			lock(_lock) {
				var node = this.active.AddLast(obj);
				if(this.active_map != null) {
					this.active_map[obj] = node;
				}
				return node;
			}
		}
		private void AddActive(LinkedListNode<T> node)
		{
			lock(_lock) {
				this.active.AddLast(node);
				if(this.active_map != null) {
					this.active_map[node.Value] = node;
				}
			}
		}

		private void RemoveActive(LinkedListNode<T> node)
		{
			lock(_lock) {
				this.active.Remove(node);
				if(this.active_map != null) {
					this.active_map.Remove(node.Value);
				}
			}
		}

		private object _lock;
		private LinkedList<T> active = new LinkedList<T>();
		private LinkedList<T> inactive = new LinkedList<T>();
		private Dictionary<T, LinkedListNode<T>> active_map;

		public T Take()
		{
			// Implicitly instantiates the manager needed for pool management
			// (in the edit mode, separate from the play mode instance).
			PoolManager _ = MonoBehaviourSingleton<PoolManager>.Instance;
			T obj;
			lock(_lock) {
				var node = inactive.First;
				if(node != null) {
					// Resurrect an inactive object instead of instantiating a new one if possible.
					inactive.Remove(node);
					AddActive(node);
					obj = node.Value;
				} else {
					obj = gate.Create();
					node = this.AddActive(obj);
				}
				this.gate.Show(obj);
			}
			return obj;
		}
		public T Take(object args)
		{
			// Implicitly instantiates the manager needed for pool management
			// (in the edit mode, separate from the play mode instance).
			PoolManager _ = MonoBehaviourSingleton<PoolManager>.Instance;
			T obj = default(T);
			lock(_lock) {
				var node = inactive.First;
				if(node != null) {
					// Resurrect an inactive object instead of instantiating a new one if possible.
					// This might work for some resurrections, but is not guarenteed to work for any resurrection.
					while(node != null) {
						obj = node.Value;
						if(this.gate.Show(obj, args) != null) {
							break;
						}
						node = node.Next;
					}
					if(node == null) {
						// Didn't find any suitable existing objects, so reuse the first, but update it with the correct arguments.
						node = inactive.First;
						obj = this.gate.Show(node.Value, args, true);
						node.Value = obj;
					}
					inactive.Remove(node);
					AddActive(node);
				} else {
					obj = gate.Create(args);
					node = this.AddActive(obj);
					this.gate.Show(obj, args, true);
				}
			}
			return obj;
		}
		public T Release(T obj)
		{
			if(obj == null) {
				return obj;
			}
			// Implicitly instantiates the manager needed for pool management
			// (in the edit mode, separate from the play mode instance).
			PoolManager _ = MonoBehaviourSingleton<PoolManager>.Instance;
			lock(_lock) {
				LinkedListNode<T> node = null;
				if(this.active_map != null) {
					if(!this.active_map.TryGetValue(obj, out node)) {
						node = null;
					}
				} else {
					for(node = active.Last; node != null; node = node.Previous) {
						if(node.Value == obj) {
							break;
						}
					}
				}
				if(node == null) {
					// If this is not an active object.
					return obj;
				} else if(decay > 0 || (active.Count + inactive.Count) <= this._capacity) {
					gate.Hide(obj);
					this.RemoveActive(node);
					this.inactive.AddLast(node);
				} else {
					gate.Destroy(obj);
					this.RemoveActive(node);
				}
			}
			return null;
		}

		public abstract class Gate
		{
			public abstract T Create(object args = null);
			public abstract T Show(T obj, object args = null, bool force = false);
			public virtual void Destroy(T obj) {}
			public virtual void Hide(T obj) {}
		}
	}


}
