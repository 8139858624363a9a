/*
 * P/Invoke bindings into the native RSCodec library with cdecl calls: one takes a buffer pointer,
 * one returns a pointer.
 */
using System;
using System.Runtime.InteropServices;

public static class RSCodec
{
	[DllImport("RSCodec", CallingConvention = CallingConvention.Cdecl)]
	public static extern int CallTestInCSharpMemoryAlloc(IntPtr buff);

	[DllImport("RSCodec", CallingConvention = CallingConvention.Cdecl)]
	public static extern IntPtr CallTestInCppMemoryAlloc(int testValue2);
}
