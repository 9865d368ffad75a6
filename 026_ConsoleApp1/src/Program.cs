/*
 * Parses a hard-coded JSON response into a JObject, then prints a greeting to the console.
 */
using Newtonsoft.Json.Linq;
using System;

namespace ConsoleApp1
{
    class Program
    {
        static void Main(string[] args)
        {
            // Escaped quotes let the whole JSON object sit in one C# string literal.
            string jsonData = "{\"success\":true,\"message\":\"可撤销\",\"code\":\"200\",\"result\":true,\"timestamp\":1686792753064}";

            // rawdata 数据解析
            JObject responseObj = JObject.Parse(jsonData);
            Console.WriteLine("Hello World!");
        }
    }
}
