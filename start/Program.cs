using UnityEngine;

static class Program
{
	static void Main()
	{
	}
}
