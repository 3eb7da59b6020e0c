#pragma warning disable
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using IEnumerator = System.Collections.IEnumerator;
using uFrame.IOC;
using uFrame.Kernel;
using uFrame.Serialization;

namespace Fensabex.Application.SharePic {
}
