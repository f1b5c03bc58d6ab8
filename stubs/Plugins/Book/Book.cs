// Stands in for Book, the page-curl book component of song select. Nothing is drawn: it holds the
// page sprites and the page the book is open at.
using UnityEngine;

public class Book : MonoBehaviour
{
	public Sprite[] bookPages;
	public int currentPage;
}
