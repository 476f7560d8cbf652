using System.Reflection;
using System.Runtime.InteropServices;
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

        // The server reports these numbers, and the enum's values depend on its declaration order.
        [Fact]
        public void StatesHaveTheServersValues()
        {
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, new[] { (int)DataWedgeState.Stopped, (int)DataWedgeState.Ready, (int)DataWedgeState.Disabled, (int)DataWedgeState.Sleeping, (int)DataWedgeState.Idle });
        }
    }
}
