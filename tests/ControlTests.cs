using System.Reflection;
using System.Runtime.InteropServices;
using DataWedgeLib;
using Xunit;

namespace DataWedgeLib.Tests
{
    public class ControlTests
    {
        // The COM server is not on this machine, so the test checks what routes each call to it:
        // the DispIds of the class and the interface, and the coclass identity.
        [Fact]
        public void ClassDispIdsAndCoClassMatchTheInterface()
        {
            string[] names = { "Start", "Stop", "Enable", "Disable" };
            int[] dispIds = { 1, 2, 4, 5 };
            for (int i = 0; i < names.Length; i++)
            {
                Assert.Equal(dispIds[i], typeof(IDataWedgeAPI).GetMethod(names[i]).GetCustomAttribute<DispIdAttribute>().Value);
                Assert.Equal(dispIds[i], typeof(DataWedgeAPIClass).GetMethod(names[i]).GetCustomAttribute<DispIdAttribute>().Value);
            }
            Assert.Equal(typeof(DataWedgeAPIClass), typeof(DataWedgeAPI).GetCustomAttribute<CoClassAttribute>().CoClass);
            Assert.Equal(typeof(IDataWedgeAPI).GUID, typeof(DataWedgeAPI).GUID);
        }
    }
}
