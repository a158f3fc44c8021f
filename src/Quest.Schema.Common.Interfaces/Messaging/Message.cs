/*
 * Holds one load message: a non-null id and a dictionary of named arguments.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Quest.Schema.Common.Interfaces.Messaging
{
	/// <summary>
	/// Сообщение, накопленное при загрузке, с аргументами
	/// </summary>
	public sealed class Message
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly String m_id;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Dictionary<String, Object> m_arguments;

		public Message(String id)
		{
			if (ReferenceEquals(id, null))
				throw new ArgumentNullException("id");
			m_id = id;
			m_arguments = new Dictionary<String, Object>();
		}

		public String Id
		{
			[DebuggerStepThrough]
			get { return m_id; }
		}

		/// <summary>
		/// Returns the live dictionary, so callers can change the arguments directly.
		/// </summary>
		public IDictionary<String, Object> Arguments
		{
			[DebuggerStepThrough]
			get { return m_arguments; }
		}

		/// <summary>
		/// Assigning by indexer replaces an existing argument instead of throwing, so Add("Obj", a)
		/// followed by Add("Obj", b) keeps b.
		/// </summary>
		public void Add(String argument, Object value)
		{
			m_arguments[argument] = value;
		}
	}
}
