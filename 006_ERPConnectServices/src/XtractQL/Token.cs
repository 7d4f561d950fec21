/*
 * Pairs a token kind with its text; Value stays null for tokens built without text.
 */
using System;
using System.Diagnostics;

namespace ERPConnectServices.XtractQL
{
	[DebuggerDisplay("Type = {Type}, Value = {Value}")]
	internal class Token
	{
		public TokenKind Type;
		public string Value;

		public Token(TokenKind type)
		{
			Type = type;
			Value = null;
		}

		public Token(TokenKind type, string value)
		{
            Type = type;
			Value = value;
		}
	}
}
