/*
 * Per-priority storage for pending notifications: an interface and a default first-in-first-out
 * implementation backed by a Queue, where Drain discards everything pending.
 */
using System.Collections.Generic;

namespace TalviNex
{
	public interface INotificationChannel<T>
	{
		int Count { get; }

		void Enqueue(T data);

		T    Dequeue();
		T    Peek();
		void Drain();
	}

	/// <summary>
	/// 가장 기본이 되는 우선순위별 채널
	/// </summary>
	public class DefaultNotificationChannel<T> : INotificationChannel<T>
	{
		private Queue<T> _data = new Queue<T>();

		public int Count
		{
			get
			{
				return _data.Count;
			}
		}

		public void Enqueue(T data)
		{
			_data.Enqueue(data);
		}

		/// <summary>
		/// Like Queue&lt;T&gt;, Dequeue and Peek throw when Count is zero.
		/// </summary>
		public T Dequeue()
		{
			return _data.Dequeue();
		}

		public T Peek()
		{
			return _data.Peek();
		}

		public void Drain()
		{
			_data.Clear();
		}
	}
}
