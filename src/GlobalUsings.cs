global using System;
global using System.Collections.Generic;
global using System.Linq;
global using UnityEngine;
global using RWCustom;
global using ImprovedInput;
global using Random = UnityEngine.Random;
