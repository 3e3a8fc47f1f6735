/*
 * Holds localized rating-prompt button labels and titles, keyed by language name, and builds an
 * App Store URL from the static AppID. PresentRatingPrompt and ButtonPressed have empty bodies.
 */
using System.Collections.Generic;
using UnityEngine;

public class iTunesAppStoreRatingDialog {

	/// <summary>
	/// Each array lists the rate, remind-later and decline labels in that order.
	/// </summary>
	static Dictionary<string, string[]> ratingButtonNames = new Dictionary<string, string[]>(){
		{
			"English",
			new string[]{
				"Rate It","Remind me later","No, Thanks"
			}
		},
		{
			"Spanish",
			new string[]{
				"Calificar","Recuérdamelo más tarde","No, gracias"
			}
		},
		{
			"French",
			new string[]{
				"Notez-le","Me le rappeler plus tard","Non, merci"
			}
		},
		{
			"German",
			new string[]{
				"Bewerten","Später erinnern","Nein, danke"
			}
		},
		{
			"Chinese",
			new string[]{
				"评分","稍后提醒我","不，谢谢"
			}
		},
		{
			"Arabic",
			new string[]{
				"قيم التطبيق.","أعد تذكيري لاحقا.","لا، شكرا."
			}
		},
		{
			"Japanese",
			new string[]{
				"レーティング評価する","あとで","評価を行わない"
			}
		},
		{
			"Russian",
			new string[]{
				"Оценить","Напомнить позже","Нет, спасибо"
			}
		}
	};
	
	/// <summary>
	/// Titles use the same language keys as the button table.
	/// </summary>
	static Dictionary<string, string> title = new Dictionary<string, string>(){
		{
			"English",
			"Help make AlleVik Ocean even better. Please leave a review!"
			},
		{
			"Spanish",
			"Ayúdanos mejorar Océano AlleVik. ¡Por favor, deja un comentario!"
			},
		{
			"French",
			"Aidez-nous à améliorer AlleVik Océan. Merci de nous laisser un commentaire !"
			},
		{
			"German",
			"Helfen Sie uns, AlleVik Ozean zu verbessern! Bitte schreiben Sie eine Rezension!"
			},
		{
			"Chinese",
			"请帮助我们改进 AlleVik 海洋。留下您的评论！"
			},
		{
			"Arabic",
			"<arabic text must be loaded from file>"
			},
		{
			"Japanese",
			"マルコポーロ・オーシャンをよりよくするためレビューにご協力ください！"
			},
		{
			"Russian",
			"Помогите сделать океан AlleVik еще лучше. Пожалуйста, оставьте отзыв!"
			}
	};
	
	/// <summary>
	/// Starts true, so RatingURL picks the review-page format unless this flag is changed.
	/// </summary>
	static bool iOSVersionIsBelowVersion7 = true;


	//Puting this in your code lets you lead to the "Write a review" section of iTunes, rather than just the AppID url.
	
	static string preiOS7RatingURLFormat = "http://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id={0}&pageNumber=0&sortOrdering=1&type=Purple+Software&mt=8"; 
	/// <summary>
	/// In both formats, {0} is replaced by AppID.
	/// </summary>
	static string ratingURLFormat = "http://itunes.apple.com/app/id{0}";
		
	//Put the whole AppID in this string.
	public static string AppID = ""; 
	
	public static void PresentRatingPrompt( string appID )
	{
		//do nothing now since iMarco is paid, not free
	}
	
	/// <summary>
	/// Picks the template from the version flag and puts AppID in place of the {0} placeholder.
	/// </summary>
	static string RatingURL(){
		if( iOSVersionIsBelowVersion7 ){
			return string.Format( preiOS7RatingURLFormat, AppID );
		}else{
			return string.Format( ratingURLFormat, AppID );
		}
	}

	static void ButtonPressed( string buttonName ){
	}
}
