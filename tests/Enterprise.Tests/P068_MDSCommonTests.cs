/*
 * Checks that ConfigHelper.AppConfig.AppSettings gives the expected MaxAllowedCommunicatorCount,
 * Debug and Test values, with the reads done in a static method handed to FreshDomain.Run.
 */
using MDS.Common;
using Xunit;

namespace Enterprise.Tests
{
    public class P068_MDSCommonTests
    {
        [Fact]
        public void AppSettingsAreReadFromTheConfigFileWithDefaultsForMissingKeys()
        {
            FreshDomain.Run(ReadSettings);
        }

        static void ReadSettings()
        {
            Assert.Equal(3, ConfigHelper.AppConfig.AppSettings.MaxAllowedCommunicatorCount);
            Assert.True(ConfigHelper.AppConfig.AppSettings.Debug);
            Assert.False(ConfigHelper.AppConfig.AppSettings.Test);
        }
    }
}
