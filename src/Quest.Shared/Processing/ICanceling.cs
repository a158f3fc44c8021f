/*
 * Lets a long process ask whether it should stop.
 */
using System;

namespace Quest.Shared.Processing
{
	public interface ICanceling
	{
		Boolean IsAborted { get; }
	}
}
