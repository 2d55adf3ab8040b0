using UnityEngine;
using RalroRo.Helpers;

public class SafeFrame : MonoBehaviour {

    public float
        SafeAspect,
        Aspect169,
        Aspect43,
        //for perspective camera
        BaseDistance,
        BaseAspect;


    public Camera[] AdditionalCameras;
    private int lastWidth;
    private int lastHeight;
	// Use this for initialization
	void Awake () 
    {
        if (Camera.main.orthographic)
        {
            SetOrthographicCamera();
        }else
        {
            SetPerspectiveCamera(BaseDistance, BaseAspect);
        }

        lastWidth = Screen.width;
        lastHeight = Screen.height;
	}

    public void Update()
    {
        int width = Screen.width;

        int height = Screen.height;
        // The camera is refit only when the resolution changes; the last size is stored every
        // frame.
        if ((lastWidth != width) || (lastHeight != height))
        {
            if (Camera.main.orthographic)
            {
                SetOrthographicCamera();
            }
            else
            {
                SetPerspectiveCamera(BaseDistance, BaseAspect);
            }

            
        }

        lastWidth = width;
        lastHeight = height;
    }

    private void SetOrthographicCamera()
    {
        // t is 0 at 4:3 and grows 4 per unit of aspect. 16:9 (1.778) gives about 1.79, clamped to
        // 1, which picks Aspect169. Only the top is clamped, so screens narrower than 4:3 get a
        // negative t and extrapolate past Aspect43.
        float t = (Camera.main.aspect - 1.333f)*4;

        t = Mathf.Clamp(t, float.NegativeInfinity, 1);

        var final = (MathfHelper.LerpWithoutClamp(Aspect43, Aspect169, t));

        Camera.main.orthographicSize = final;

        // Additional cameras get the same size, so all orthographic views stay in step.
        foreach (var i in AdditionalCameras)
        {
            i.orthographicSize = final;
        }
    }

    /// <summary>
    /// This moves only Camera.main and never AdditionalCameras. It keeps the width visible at
    /// distance with the given aspect by pulling the camera back or in for the current aspect.
    /// </summary>
    public static void SetPerspectiveCamera(float distance, float aspect)
    {
        //1. Получим по формуле ниже тангенс угла. 
        // Если вы знаете угол, то можете пропустить этот шаг.
        float tangent = CameraExtension.GetCurrentTangent();

        //2. Теперь нам нужно получить высоту фрустума.
        float height = CameraExtension.GetFrustumHeightWithTangent(distance, tangent);

        //3. Зная высоту, мы получаем ширину фрустума для текущего
        //соотношения сторон, используя формулу: 
        //  Ширина фрустума = Высота фрустума * текущее соотношение сторон
        float width = CameraExtension.GetFrustumWidthFromHeight(height, aspect);

        //4. Теперь нужно получить желаемое соотношение сторон, которое мы хотим 
        //получить, используя следующую формулу:
        ////  Новая ширина фрустума / Высота фрустума = Оригинальное соотношение сторон. 
        //Очевидно, что мы знаем желаемое соотношение сторон, а также мы только что получили
        //ширину фрустума. Зная все это, мы можем использовать следующую формулу,
        //чтобы получить высоту:
        //      Новая ширина фрустума / Оригинальное соотношение сторон = Высота фрустума
        //
        //*** Вот как вы получаете высоту, куда надо отдалить камеру, 
        //если мы хотим сохранить видимую ширину благодаря соотношению сторон ***

        //N = (Oldh / ntan) * (Oldratio / newratio)

        float newHeight = width/Camera.main.aspect;


        //5. Теперь, когда у нас есть желаемая высота фрустума, 
        //мы можем получить расстояние до камеры, используя следующую формулу:
        //  Высота фрустума / Тангенс угла = Расстояние до камеры.

        float cameraDist = CameraExtension.GetDistanceFromFrustumHeightWithTangent(newHeight, tangent);

        // Only Z is replaced; x and y of the camera keep their values.
        Camera.main.transform.position = Camera.main.transform.position.SetZ(cameraDist);
    }
}
