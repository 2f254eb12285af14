using System;
using System.Collections.Generic;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.FW.DateLib;
using Xunit;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common.Tests
{
    public class FrameworkTests
    {
        [Fact]
        public void ConstantManager_ServesShippedKeys_AndRefusesUnknownOnes()
        {
            Assert.Equal("0", ConstantManager.Instance.GetAsString("HSMode"));
            Assert.False(ConstantManager.Instance.CheckKey("NoSuchKey"));
            Assert.Throws<KeyNotFoundException>(() => ConstantManager.Instance.GetAsInt("NoSuchKey"));
            Assert.Empty(ConstantManager.OptionList);
        }

        [Fact]
        public void AsDateTime_LocalTimeAddsZoneAndSummertime()
        {
            AsDateTime t = AsDateTime.FromLocalTime(new DateTime(2020, 7, 1, 10, 0, 0), 540, true);
            Assert.Equal(new DateTime(2020, 7, 1, 0, 0, 0), t.Gmt);
            Assert.Equal(new DateTime(2020, 7, 1, 10, 0, 0), t.LocalTime);
            Assert.Equal(new DateTime(2021, 2, 3, 4, 5, 6), AsDateTime.GetDateTimeFromString("2021/02/03 04:05:06", true));
        }
    }
}
