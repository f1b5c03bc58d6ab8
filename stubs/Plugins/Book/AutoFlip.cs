// Stands in for AutoFlip, which turns the pages of the Book on the same object. Nothing is
// animated: a flip turns the book's currentPage two pages forward or back, within bookPages.
using UnityEngine;

public class AutoFlip : MonoBehaviour
{
	public float PageFlipTime = 1f;
	public float TimeBetweenPages = 1f;
	public int AnimationFramesCount = 40;

	public void FlipRightPage()
	{
		Book book = GetComponent<Book>();
		if (book != null && book.bookPages != null && book.currentPage + 2 <= book.bookPages.Length) book.currentPage += 2;
	}

	public void FlipLeftPage()
	{
		Book book = GetComponent<Book>();
		if (book != null && book.currentPage - 2 >= 0) book.currentPage -= 2;
	}
}
