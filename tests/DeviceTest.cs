using System;

namespace Ps2Interpreter.Tests
{
    /// <summary>
    /// Gives each test a fresh instance of the wrapper, destroyed after it, and the description
    /// that the tests load into it.
    /// </summary>
    public abstract class DeviceTest : IDisposable
    {
        protected const string Description = @"
dictionary 2 5 1
block 0x0100 3
block 0x0200 4
param 0x0100 SPD    # signed speed in rpm
types 1 2 1
range -100 100
default -10
unit rpm 0x57 -1
decimals 1
zone 0x0209
flags signed
affects 0x0101 3
affects 0x0102 9
param 0x0101 MODE
types 2 5 3
list 0 STOP
list 3 RUN
default 3
param 0x0102 LIM
types 3 3 2
range 0 50
mixed 0xFFFF NONE
flags hidden protected
param 0x0200 AUX
flags unknown
family 1 SPD MODE
family 2 LIM
appfct 7 Motor SPD LIM
";

        protected readonly IntPtr pam = Wrapper.pam_create_instance(".");

        protected bool Load(string description)
        {
            return Wrapper.load_device_description(pam, description, description.Length);
        }

        public void Dispose()
        {
            Wrapper.pam_destroy_instance(pam);
        }
    }
}
