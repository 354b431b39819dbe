/*
 * Adapts a parameterless bool test to Boo.Lang.ICallable; Call ignores its arguments and returns
 * the boxed result.
 */
using System;

public class TestCallable : Boo.Lang.ICallable
{
	private readonly Func<bool> test;

	public TestCallable(Func<bool> test)
	{
		this.test = test;
	}

	public object Call(object[] args)
	{
		return test();
	}
}
