/*
 * Soundtrack panel: while enabled it pauses scene music and plays chosen clips through the first
 * AudioSource found in the scene, switching each button image between play and stop sprites. On
 * disable it stops playback and restarts scene music. It also keeps a productName_OST folder under
 * the user's Documents, opens it through the shell and copies mp3 files into it from
 * resource_path.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Diagnostics;
using System.IO;

namespace game
{
    public class CMusicPanelController : MonoBehaviour {

        public Sprite playSprite;
        public Sprite stopSprite;
        public AudioClip [] AudioClips;
        public GameObject SaveText;

        private AudioSource audioSource;
        private Image lastImage;

        private string document_path;

        public string resource_path = "assets/music";

        

        void Awake()
        {
            // DoNotVerify returns the Documents path without checking that it exists;
            // CreateDirectory then makes the folder and does nothing if it is already there.
            document_path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments, System.Environment.SpecialFolderOption.DoNotVerify);
            SaveText.GetComponent<Text>().text = TextReplaceController.GetTextWithParameter<string>("saveTo", Application.productName + "_OST");
            document_path = Path.Combine(document_path, Application.productName + "_OST");
            Directory.CreateDirectory(document_path);
            audioSource = FindObjectOfType<AudioSource>();
        }



        void OnEnable()
        {
            lastImage = null;
            SoundManager.PauseSceneMusic();
            audioSource.volume = SoundManager.musicVolume;
            SaveText.SetActive(false);

        }

        void OnDisable()
        {
            stopMusic();
            SoundManager.StartSceneMusic();
        }



        public void playBottonClick(Image img)
        {
            bool isSongWillBePlayed = img.sprite == playSprite;
            // The clip index is the single character at position 6 of the image name, so only
            // clips 0 to 9 can be chosen.
            int playNum = int.Parse( img.name[6].ToString());

            if (isSongWillBePlayed)
                playMusic(playNum);
            else
                stopMusic();

            
            // playMusic's stopMusic has already reset the previous image to the play sprite, so
            // only the clicked image shows stop afterwards.
            if (isSongWillBePlayed)
                img.sprite = stopSprite;
            else
                img.sprite = playSprite;
            lastImage = img;
        }

        void stopMusic() {
            audioSource.Stop();
            if (lastImage != null)
                lastImage.sprite = playSprite;
            lastImage = null;
        }

        void playMusic(int index)
        {
            stopMusic();
            audioSource.clip = AudioClips[index];
            audioSource.Play();
        }

        public void goToFolder()
        {
            if (!Directory.Exists(document_path))
            {
                Directory.CreateDirectory(document_path);
            }
            Process.Start(new ProcessStartInfo(document_path) { UseShellExecute = true });
        }

        public void copyFile(Button button)
        {
            SaveText.SetActive(true);
            if (!Directory.Exists(document_path))
                Directory.CreateDirectory(document_path);

            // Paths are joined with a slash, and resource_path is relative to the working
            // directory. An existing copy or a missing source means nothing is copied, though
            // SaveText is still shown.
            string name_file = "/" + button.name + ".mp3";
            string filePath = document_path + name_file;
            string source_filePath = resource_path + name_file;

            if (File.Exists(filePath))
                return;
            if (File.Exists(source_filePath))
            {
                File.Copy(source_filePath, filePath);
            }
        }

    }
}
