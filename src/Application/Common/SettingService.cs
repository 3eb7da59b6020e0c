/*
 * Keeps the user's settings in one SettingData object loaded in Setup and saved through
 * PersistenceService. Each setter changes one field and then writes the whole object back, so
 * PersistenceService's cache ends up holding this same instance.
 */
using Fensabex.Application.Common;
using Fensabex.Infrastructure;
using UnityEngine;
using uFrame.IOC;
using uFrame.Kernel;

namespace Fensabex.Application.Common
{
    public class SettingService : SystemService
    {
        [Inject]
        public PersistenceService PersistenceService;

        /// <summary>
        /// Null until Setup runs; any property read or write before then throws
        /// NullReferenceException.
        /// </summary>
        private SettingData _settingData;

        public string UserName {
            get => _settingData.UserName;
            set
            {
                _settingData.UserName = value;
                PersistenceService.Save(_settingData);
            }
        }
        
        public long UserId {
            get => _settingData.UserId;
            set
            {
                _settingData.UserId = value;
                PersistenceService.Save(_settingData);
            }
        }
        
        public string Token {
            // The stored field holds what Base64Encode returned; the getter returns Base64Decode
            // of it, which RestService.Setup reads.
            get => Infrastructure.Utils.Base64Decode(_settingData.Token);
            set
            {
                _settingData.Token = Infrastructure.Utils.Base64Encode(value);
                PersistenceService.Save(_settingData);
            }
        }
        
        public bool IsNotFirstEnter {
            get => _settingData.IsNotFirstEnter;
            set
            {
                _settingData.IsNotFirstEnter = value;
                PersistenceService.Save(_settingData);
            }
        }
        
        public bool IsGuideEnd {
            get => _settingData.IsGuideEnd;
            set
            {
                _settingData.IsGuideEnd = value;
                PersistenceService.Save(_settingData);
            }
        }
        
        public override void Setup()
        {
            base.Setup();

            // The ?? covers a file whose content is "null", which deserializes to null.
            _settingData = PersistenceService.Load<SettingData>() ?? new SettingData();
        }
    }
}
