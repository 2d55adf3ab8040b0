using System;
using UnityEngine;

//This class was used in the intro screen with the sphynx in, showing a light screnshot and a little text that
//explains the upcoming map and her "message" for the upcoming map
//normally, it had only one text
//but later the map2 and map-mission3 was added with different messages
//Since the vanishing of the idea of infinite playing, that functionality is no more a requirement
[Serializable]
public class IntroMessage
{
    public Sprite Icon;
    public LanguageKey Goal;
    public LanguageKey Motivation;
}
