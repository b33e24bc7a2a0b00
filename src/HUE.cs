/*
 * Runs an HSV colour picker driven by polling the mouse each physics step. A drag inside the
 * Params square sets V and S, and a drag elsewhere on this object's rect turns Slider to set the
 * hue H. H, S and V are shared fields that SetSaturColor, SetMaterialColor and SetSpriteColor each
 * turn into RGB using the same sector formula. They write the result to the preview image, the
 * optional material and the sprite renderer chosen by SetSprite, so SetSprite must run before a
 * sprite can be recoloured.
 */
using UnityEngine;
using UnityEngine.UI;
using System;



[System.Serializable]
public class HUE : MonoBehaviour
{
	/// <summary>
	/// Recoloured only when assigned; FixedUpdate skips SetMaterialColor while this is null.
	/// </summary>
	public Material OutputMaterial;
	/// <summary>
	/// Target set by SetSprite; while null, FixedUpdate skips SetSpriteColor.
	/// </summary>
	public SpriteRenderer OutputSpriteRender ; 
	public GameObject Params;    
	public GameObject ParamsPointer;   
	public GameObject Slider;
	/// <summary>
	/// When true, FixedUpdate reads no mouse input, so nothing here changes colour on its own.
	/// </summary>
	public bool Android;
	public Image SaturImg;
	public bool ShowPointerPosition;
	public GameObject PointerPosition;
	/// <summary>
	/// Set once a press lands in the Params square and cleared only on release, so the rest of that
	/// drag keeps editing V and S even after leaving the square.
	/// </summary>
	public bool ValueChange;
		                        
	public bool HueChange;
		                
	/// <summary>
	/// Hue in degrees; the colour methods only handle 0 to 360, split into six 60-degree sectors.
	/// </summary>
	public float H;
		                
	/// <summary>
	/// Brightness factor; FixedUpdate computes it as pixels above the square's bottom edge divided
	/// by 80.
	/// </summary>
	public float V;
		                
	public float S;
		           
	public GameObject Car ;

	/// <summary>
	/// Name of the part last passed to SetSprite; SetSpriteColor uses it to apply part-specific
	/// extras.
	/// </summary>
	public string paintpart;

	public GameObject Garage;
    public virtual void Start()
    {

        // Brightness and saturation start at full, so a first hue-only drag gives a pure colour.
        V = 1;

        S = 1;
        if (ShowPointerPosition)
        {
            // Shows the pointer marker as half-transparent white; otherwise it is made fully
            // transparent and cannot be seen.
            PointerPosition.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
        }
        else
        {
            PointerPosition.GetComponent<Image>().color = Color.clear;
        }
    }
    public virtual void SetSprite(string str)
    {
        // Stored even for names that match no branch, in which case OutputSpriteRender keeps its
        // previous target.
        paintpart = str;
        if (str == "Body")
        {
            // If no Player-tagged object exists, the previously stored Car is kept.
            if (GameObject.FindGameObjectWithTag("Player") != null)
                Car = GameObject.FindGameObjectWithTag("Player");
            if (Car != null)
                OutputSpriteRender = Car.GetComponent<SpriteRenderer>();
        }

        if (str == "Rims")
            OutputSpriteRender = GameObject.FindGameObjectWithTag("Rim").GetComponent<SpriteRenderer>();
        if (str == "Glass")
            OutputSpriteRender = GameObject.FindGameObjectWithTag("Glass").GetComponent<SpriteRenderer>();
        if (str == "Neon")
            OutputSpriteRender = GameObject.FindGameObjectWithTag("Neon").GetComponent<SpriteRenderer>();
    }

    public virtual void FixedUpdate()
	{

        // Nesting: first the Params square is tested, then, only if no value drag is active, this
        // object's own rect is tested for a hue drag.
        if (!Android)
            if (Input.GetMouseButton(0))
            { 
                    // Treats each RectTransform position as the lower-left corner in mouse
                    // (screen) units; the square's right and top edges are pulled in by 10.
                    if (Input.mousePosition.x >= Params.GetComponent<RectTransform>().position.x)
                        if (Input.mousePosition.x <= Params.GetComponent<RectTransform>().position.x + Params.GetComponent<RectTransform>().rect.width - 10)
                            if (Input.mousePosition.y >= Params.GetComponent<RectTransform>().position.y)
                                if (Input.mousePosition.y <= Params.GetComponent<RectTransform>().position.y + Params.GetComponent<RectTransform>().rect.height - 10)
                                {
                                    ValueChange = true;
                                    // Each pointer axis follows the mouse only while that
                                    // coordinate is not negative.
                                    if (ParamsPointer.GetComponent<RectTransform>().position.x >= 0)
                                    {
                                        Vector3 temppos = ParamsPointer.GetComponent<RectTransform>().position;
                                        temppos.x = Input.mousePosition.x;
                                        ParamsPointer.GetComponent<RectTransform>().position = temppos;
                                    }
                                    if (ParamsPointer.GetComponent<RectTransform>().position.y >= 0)
                                    {
                                        Vector3 temppos = ParamsPointer.GetComponent<RectTransform>().position;
                                        temppos.y = Input.mousePosition.y;
                                        ParamsPointer.GetComponent<RectTransform>().position = temppos;
                                    }
                                    // Example: mouse 40 above and 20 right of the square's corner
                                    // gives V = 40/80 = 0.5 and S = 1 - 20/80 = 0.75.
                                    V = (Input.mousePosition.y - Params.GetComponent<RectTransform>().position.y) / 80;
                                    S = 1 - ((Input.mousePosition.x - Params.GetComponent<RectTransform>().position.x) / 80);
                                    if (OutputMaterial != null)
                                        SetMaterialColor();
                                    if (OutputSpriteRender != null)
                                        SetSpriteColor();
                                    SetSaturColor();
                                }
                    // Hue is only considered when no value drag is active, so the square has
                    // priority wherever the two areas overlap.
                    if (!ValueChange)

                    { 
                        if (Input.mousePosition.x >= GetComponent<RectTransform>().position.x
                            && Input.mousePosition.x <= GetComponent<RectTransform>().position.x + GetComponent<RectTransform>().rect.width
                            && Input.mousePosition.y >= GetComponent<RectTransform>().position.y
                            && Input.mousePosition.y <= GetComponent<RectTransform>().position.y + GetComponent<RectTransform>().rect.height)
                                    {

                                        // Angle of the mouse around the slider's pivot, measured
                                        // counter-clockwise from the positive x axis.
                                        float theta = Mathf.Atan2(Input.mousePosition.y - Slider.transform.position.y, Input.mousePosition.x - Slider.transform.position.x);
                                        float Angle = Mathf.Rad2Deg * theta;
                                        HueChange = true;
                                        ValueChange = false;
                                        // The -90 makes the slider's up direction point at the
                                        // mouse.
                                        Slider.transform.rotation = Quaternion.Euler(0, 0, Angle - 90);
                                        // Example, with an unrotated parent: mouse straight right
                                        // gives Angle 0, z = 270, so H = 90; mouse straight above
                                        // gives z = 0, so H = 360, which the 300 to 360 sector
                                        // turns into red.
                                        H = 360 - Slider.transform.localEulerAngles.z;
                                        SetSaturColor();
                                        if (OutputMaterial != null)
                                            SetMaterialColor();
                                        if (OutputSpriteRender != null)
                                            SetSpriteColor();
                                    }
                                    else HueChange = false;
                    }
                    

                
            }
            else
            {
                // Releasing the button ends both drag modes, so the next press picks its mode
                // afresh.
                ValueChange = false;
                HueChange = false;
            }

    }
    /// <summary>
    /// Builds the full-saturation, full-brightness colour for H, scales it by V, then pulls each
    /// channel toward V by (1 - S). Example: H = 90, V = 0.5, S = 0.5 gives (0.5, 1, 0), then
    /// (0.25, 0.5, 0), then (0.375, 0.5, 0.25).
    /// </summary>
    public virtual void SetSaturColor()
    {
        // If H falls outside 0 to 360, no sector matches and the previous colour is kept before
        // scaling.
        if (H >= 0 && H <= 60)
        {
            // The Color constructor with three values also resets alpha to 1.
            SaturImg.color = new Color(1, H / 60, 0);
            
        }
        if (H > 60 && H <= 120)
        {
            SaturImg.color = new Color(1 - ((H - 60) / 60), 1, 0);
            
        }
        if (H > 120 && H <= 180)
        {
            SaturImg.color = new Color(0, 1, (H - 120) / 60);
            
        }
        if (H > 180 && H <= 240)
        {
            SaturImg.color = new Color(0, 1 - ((H - 180) / 60), 1);
            
        }
        if (H > 240 && H <= 300)
        {
            SaturImg.color = new Color((H - 240) / 60, 0, 1);
           
        }
        if (H > 300 && H <= 360)
        {
            SaturImg.color = new Color(1, 0, 1 - ((H - 300) / 60));
         
        }
        //cut brightness
        Color tempcolor = SaturImg.color;
        // Color is a struct returned by a property, so each channel is changed on a copy that is
        // then written back.
        tempcolor.r = SaturImg.color.r * V;
        SaturImg.color = tempcolor;
        tempcolor = SaturImg.color;
        tempcolor.g = SaturImg.color.g * V;
        SaturImg.color = tempcolor;
        tempcolor = SaturImg.color;
        tempcolor.b = SaturImg.color.b * V;
        SaturImg.color = tempcolor;
        //cut saturation
        tempcolor = SaturImg.color;
        // Channels equal to V are left unchanged, and S = 0 makes all three equal V, a grey.
        tempcolor.r = SaturImg.color.r + ((V - SaturImg.color.r) * (1 - S));
        SaturImg.color = tempcolor;
        tempcolor = SaturImg.color;
        tempcolor.g = SaturImg.color.g + ((V - SaturImg.color.g) * (1 - S));
        SaturImg.color = tempcolor;
        tempcolor = SaturImg.color;
        tempcolor.b = SaturImg.color.b + ((V - SaturImg.color.b) * (1 - S));
        SaturImg.color = tempcolor;
    }
    /// <summary>
    /// Same conversion as SetSaturColor, applied to OutputMaterial; callers check that it is not
    /// null first.
    /// </summary>
    public virtual void SetMaterialColor()
    {
        if (H >= 0 && H <= 60)
        {
            OutputMaterial.color = new Color(1, H / 60, 0);
            
        }
        if (H > 60 && H <= 120)
        {
            OutputMaterial.color = new Color(1 - ((H - 60) / 60), 1, 0);
            
        }
        if (H > 120 && H <= 180)
        {
            OutputMaterial.color = new Color(0, 1, (H - 120) / 60);
           
        }
        if (H > 180 && H <= 240)
        {
            OutputMaterial.color = new Color(0, 1 - ((H - 180) / 60), 1);
           
        }
        if (H > 240 && H <= 300)
        {
            OutputMaterial.color = new Color((H - 240) / 60, 0, 1);
           
        }
        if (H > 300 && H <= 360)
        {
            OutputMaterial.color = new Color(1, 0, 1 - ((H - 300) / 60));
           
        }
        //cut brightness
        Color tempcolor = OutputMaterial.color;
        tempcolor.r = OutputMaterial.color.r * V;
        OutputMaterial.color = tempcolor;
        tempcolor = OutputMaterial.color;
        tempcolor.g = OutputMaterial.color.g * V;
        OutputMaterial.color = tempcolor;
        tempcolor = OutputMaterial.color;
        tempcolor.b = OutputMaterial.color.b * V;
        OutputMaterial.color = tempcolor;

        //cut saturation
        tempcolor = OutputMaterial.color;
        tempcolor.r = OutputMaterial.color.r + ((V - OutputMaterial.color.r) * (1 - S));
        OutputMaterial.color = tempcolor;
        tempcolor = OutputMaterial.color;
        tempcolor.g = OutputMaterial.color.g + ((V - OutputMaterial.color.g) * (1 - S));
        OutputMaterial.color = tempcolor;
        tempcolor = OutputMaterial.color;
        tempcolor.b = OutputMaterial.color.b + ((V - OutputMaterial.color.b) * (1 - S));
        OutputMaterial.color = tempcolor;

    }
    /// <summary>
    /// Same conversion applied to OutputSpriteRender, followed by extra steps that depend on
    /// paintpart.
    /// </summary>
    public virtual void SetSpriteColor()
        {
        if (H >= 0 && H <= 60)
        {
            OutputSpriteRender.color = new Color(1, H / 60, 0);
           
        }
        if (H > 60 && H <= 120)
        {
            OutputSpriteRender.color = new Color(1 - ((H - 60) / 60), 1, 0);
           
        }
        if (H > 120 && H <= 180)
        {
            OutputSpriteRender.color = new Color(0, 1, (H - 120) / 60);
           
        } 
        if (H > 180 && H <= 240)
        {
            OutputSpriteRender.color = new Color(0, 1 - ((H - 180) / 60), 1);
           
        }
        if (H > 240 && H <= 300)
        {
            OutputSpriteRender.color = new Color((H - 240) / 60, 0, 1);
           
        }
        if (H > 300 && H <= 360)
        {
            OutputSpriteRender.color = new Color(1, 0, 1 - ((H - 300) / 60));
 
        }
        //cut brightness
        Color tempcolor = OutputSpriteRender.color;
        tempcolor.r = OutputSpriteRender.color.r * V;
        OutputSpriteRender.color = tempcolor;
        tempcolor = OutputSpriteRender.color;
        tempcolor.g = OutputSpriteRender.color.g * V;
        OutputSpriteRender.color = tempcolor;
        tempcolor = OutputSpriteRender.color;
        tempcolor.b = OutputSpriteRender.color.b * V;
        OutputSpriteRender.color = tempcolor;
        //cut saturation
        tempcolor = OutputSpriteRender.color;
        tempcolor.r = OutputSpriteRender.color.r + ((V - OutputSpriteRender.color.r)*(1- S));
        OutputSpriteRender.color = tempcolor;
        tempcolor = OutputSpriteRender.color;
        tempcolor.g = OutputSpriteRender.color.g + ((V - OutputSpriteRender.color.g) * (1 - S));
        OutputSpriteRender.color = tempcolor;
        tempcolor = OutputSpriteRender.color;
        tempcolor.b = OutputSpriteRender.color.b + ((V - OutputSpriteRender.color.b) * (1 - S));
        OutputSpriteRender.color = tempcolor;
        if (paintpart == "Body")
            Car.GetComponent<Car>().SetColor();
        if (paintpart == "Glass")
        {
            // The sector step set alpha to 1, so glass is made half-transparent again on every
            // update.
            tempcolor = OutputSpriteRender.color;
            tempcolor.a = 0.5f;
            OutputSpriteRender.color = tempcolor;
        }
        if (paintpart == "Rims")
        {
            if (GameObject.FindGameObjectWithTag("Player") != null)
                Car = GameObject.FindGameObjectWithTag("Player");
            // Copies the sprite colour of F onto that of R on the current Player object.
            Car.GetComponent<Car>().R.GetComponent<SpriteRenderer>().color = Car.GetComponent<Car>().F.GetComponent<SpriteRenderer>().color;
        }
    }
}
