/*
 * Internal reflected-member record: MemberInfo, field-or-not flag, and member type.
 */
using System;
using System.Reflection;


namespace LitJson
{
	internal struct PropertyMetadata {
		public MemberInfo Info;
		public bool       IsField;
		public Type       Type;
	}
}
