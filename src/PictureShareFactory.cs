/*
 * Interface that saves a picture file path or shares it via Facebook, Twitter or email.
 */
using UnityEngine;

public interface PictureShareFactory
{
	void PictureSave(string filePath);
	void PictureFacebook(string filePath);
	void PictureTwitter(string filePath);
	void PictureEmail(string filePath);
}
