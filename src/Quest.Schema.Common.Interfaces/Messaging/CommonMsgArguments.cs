using System;

namespace Quest.Schema.Common.Interfaces.Messaging
{
	public static class CommonMsgArguments
	{
		/// <summary>Объект, к которому относится сообщение</summary>
		public const String Obj = "Obj";
	}
}
