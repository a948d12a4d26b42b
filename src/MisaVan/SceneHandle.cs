/*
 * Records the current scene type and switches sound to match: the home or gameplay song, or every
 * sound stopped for game over; any other value only updates CurrentScene.
 */
using UnityEngine;

namespace MisaVan
{
    public class SceneHandle : Singleton<SceneHandle>
    {
        private SCENE_TYPE CurrentScene;

        public void SetSceneType(SCENE_TYPE type)
        {
            CurrentScene = type;

            switch (type)
            {
                case SCENE_TYPE.HOME:
                    Singleton<SoundManager>.Instance.PlaySongHomeScreen();
                    break;
                case SCENE_TYPE.GAMEPLAY:
                    Singleton<SoundManager>.Instance.PlaySongGamePlay();
                    break;
                case SCENE_TYPE.GAMEOVER:
                    Singleton<SoundManager>.Instance.StopAllSounds();
                    break;
            }
        }
    }
}
