/*
 * Parses the arguments, then finds the class CustomInstallDriverApp.Drivers.Driver_<CpuType> by
 * reflection and returns the result of its Start method as the exit code. Bad arguments give -1; a
 * missing class or missing Start gives 0.
 */
using CustomInstallDriverApp.Entitys;
using System;
using System.Reflection;

namespace CustomInstallDriverApp
{
    public class Program
    {
        static int Main(string[] args)
        {
            var inputValue = new InputValue(args);
            if (!inputValue.CanUse)
            {
                Console.WriteLine("Input args invalid");
                return -1;
            }

            var typeName = $"CustomInstallDriverApp.Drivers.Driver_{inputValue.CpuType}";
            var type = Type.GetType(typeName);
            if (type != null)
            {
                var instance = Activator.CreateInstance(type);
                var method = type.GetMethod("Start");//获取名为 "Start" 的方法
                if (method != null)
                {
                    // Start must return int; an exception inside it surfaces wrapped in a
                    // TargetInvocationException.
                    return (int)method.Invoke(instance, new object[] { inputValue });//调用
                }
            }
            else
            {
                Console.WriteLine($"类型未找到:{typeName}");
            }
            return 0;
        }
    }
}
