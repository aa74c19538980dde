/*
 * JSON value kinds; None is zero, and numbers split four ways.
 */
using System;


namespace LitJson
{
	public enum JsonType {
		None,

		Object,
		Array,
		String,
		Int,
		Long,
		Single,
		Double,
		Boolean
	}
}
