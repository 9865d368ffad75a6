/*
 * Loads ConsoleApp1 by name, runs its entry point with no arguments while Console.Out writes to a
 * StringWriter, and expects exactly "Hello World!" once trimmed.
 */
using System;
using System.IO;
using Xunit;

namespace Enterprise.Tests
{
    public class P026_ConsoleAppTests
    {
        [Fact]
        public void ProgramParsesItsJsonAndPrintsItsLine()
        {
            var entry = System.Reflection.Assembly.Load("ConsoleApp1").EntryPoint;
            var output = new StringWriter();
            var old = Console.Out;
            Console.SetOut(output);
            try { entry.Invoke(null, new object[] { new string[0] }); }
            finally { Console.SetOut(old); }
            Assert.Equal("Hello World!", output.ToString().Trim());
        }
    }
}
