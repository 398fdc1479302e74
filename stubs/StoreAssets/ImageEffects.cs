// Stand-ins for the camera image effects and store assets the settings switch: each is only a
// component that can be enabled or disabled; bl_AllOptions applies nothing.
using UnityEngine;

public class Blur : MonoBehaviour { }
public class Easyflow : MonoBehaviour { }
public class EasyflowPostProcess : MonoBehaviour { }
public class AntialiasingAsPostEffect : MonoBehaviour { }
public class SunShafts : MonoBehaviour { }
public class ContrastStretchEffect : MonoBehaviour { }
public class Vignetting : MonoBehaviour { }
public class Tonemapping : MonoBehaviour { }
public class BloomAndLensFlares : MonoBehaviour { }
public class DepthOfFieldScatter : MonoBehaviour { }

public class bl_AllOptions : MonoBehaviour
{
    public bool Applied { get; private set; }

    public void LoadAndApply()
    {
        Applied = true;
    }
}
