/*
 * Holds the app's display text as public mutable static strings, initialized with Chinese text,
 * and ChangeLang reassigns a subset of them to Chinese or English text. The fields are plain
 * statics rather than properties, so a string copied into a label or variable before ChangeLang
 * runs keeps the old text; callers must read the fields again after switching. Any field that
 * ChangeLang does not name keeps its current value whichever language is chosen.
 */
namespace IxsaLin.Core
{
	public static class StringResources
	{
		/// <summary>
		/// Neither ChangeLang branch assigns app_name, so it keeps this value in both languages.
		/// </summary>
		public static string app_name = "星悦Store";
		/// <summary>
		/// Not language-dependent and not reassigned by ChangeLang, but it is writable like every
		/// field here, so other code can replace it at runtime.
		/// </summary>
		public static string serverbase = "https://203.0.113.10/gctest/";

		public static string page_main_tab1 = "最新消息";
        public static string page_main_tab2 = "新貨";
        public static string page_main_tab3 = "產品種類";
        public static string page_main_tab4 = "購物袋";
        public static string page_main_tab5 = "會員専區";

		public static string page_menu_menu1 = "關於星悦";
        public static string page_menu_menu2 = "小貼士";
        public static string page_menu_menu3 = "使用條款";
        public static string page_menu_menu4 = "私隱政策";
        public static string page_menu_menu5 = "保用條款";
        public static string page_menu_menu6 = "分店地址";
        public static string page_menu_menu7 = "語言";

        public static string page_member_menu1 = "會員紀錄";
        public static string page_member_menu2 = "購買紀錄";
        public static string page_member_menu3 = "換領獎賞";
        public static string page_member_menu4 = "我的優惠券";
        public static string page_member_menu5 = "保養登記";
        public static string page_member_menu6 = "登出";
		/// <summary>
		/// Neither ChangeLang branch assigns page_member_menu7, so after ChangeLang(AppLanguage.EN)
		/// it still holds this Chinese text.
		/// </summary>
		public static string page_member_menu7 = "我的最愛";

        public static string msg_title = "星悦零食";
        public static string msg_initialize = "更新數據中";
        public static string msg_loading = "加載中";
        public static string msg_networkerror = "未能連缐";
        public static string msg_invalidinput = "請輸入正確信息";
		/// <summary>
		/// ChangeLang assigns only the generic msg_invalidinput; these field-specific validation
		/// messages, down to msg_invalidinput_confirmorder, are never reassigned and stay in
		/// Chinese.
		/// </summary>
		public static string msg_invalidinput_name = "請輸入有效的用户名稱";
        public static string msg_invalidinput_mobile = "請輸入有效的手機號碼";
		public static string msg_invalidinput_address = "請輸入正確地址";
        public static string msg_invalidinput_email = "請輸入正確電郵地址";
		public static string msg_invalidinput_password1 = "請輸入有效密碼";
        public static string msg_invalidinput_password = "密碼需要5個或更多字母組成";
        public static string msg_invalidinput_newpassword = "請再輸入確認密碼";
		public static string msg_invalidinput_order = "對不起，請重試";
		public static string msg_invalidinput_confirmorder = "對不起，請重試";

        public static string msg_login = "你好";
        public static string msg_logout = "你已成功登出";
        public static string msg_login_success = "你已成功登入";
        public static string msg_login_fail = "對不起,未能成功登入";
		/// <summary>
		/// ChangeLang does not assign the four messages from here through
		/// msg_login_fail_registerfail, so they stay in Chinese after a switch to English.
		/// </summary>
		public static string msg_login_fail_email = "對不起,此電郵已被使用";
        public static string msg_login_fail_loginname = "對不起,此用户名稱已被使用";
		public static string msg_login_fail_contact = "對不起,此手機號碼已被使用";
		public static string msg_login_fail_registerfail = "對不起,未能成功註册";
        public static string msg_login_forgetpassword_success = "己發出電郵";
        public static string msg_login_forgetpassword_fail = "對不起,未能成功發出電郵";

		/// <summary>
		/// ChangeLang assigns none of the page_confirmorder strings, so they stay in Chinese.
		/// </summary>
		public static string page_confirmorder_shippingfee = "確認付款";
		public static string page_confirmorder_shippingaddress = "送貨地址";
		public static string page_confirmorder_shippingcontact = "收貨人姓名";
        public static string page_confirmorder_contactnumber = "聯絡電話";
        public static string page_confirmorder_confirmpayment = "確認付款";

		public static string msg_redeemcoupon = "你確定已要换領禮品嗎?";
        public static string msg_redeemcoupon_success = "你已成功换領禮品";
        public static string msg_redeemcoupon_fail = "對不起,未能成功换領禮品!";

		public static string msg_warranty_check = "查閲己登記保養";
        public static string msg_warranty_register = "登記保養";
        public static string msg_warranty_register_success = "你已成功登記保養";
        public static string msg_warranty_register_fail2 = "對不起,未能找到invoice";
        public static string msg_warranty_register_fail = "對不起,未能成功登記保養!";

        public static string msg_updateprofile_success = "你已成功更新記錄";
        public static string msg_updateprofile_fail = "對不起,未能成功更新記錄!";

		public static string lbl_confirm = "確定";
		public static string lbl_cancel = "取消";
		public static string lbl_option = "選項";

		public static string lbl_allowpreorderYes = "預訂";
        public static string lbl_allowpreorderNo = "缺貨";


		/// <summary>
		/// Overwrites the named fields in place with the text for lg and returns nothing. The
		/// change is visible only to code that reads the fields afterward. For example, after
		/// ChangeLang(AppLanguage.EN), lbl_confirm reads "Confirm" but page_member_menu7 is
		/// unchanged. A later ChangeLang(AppLanguage.TW) then restores lbl_confirm to its
		/// initializer text.
		/// </summary>
		public static void ChangeLang(AppLanguage lg)
		{
			// The TW branch writes the same text as the initializers for the fields it names,
			// except msg_title. This lets a switch back from English restore them.
			if (lg == AppLanguage.TW)
			{
				page_main_tab1 = "最新消息";
				page_main_tab2 = "新貨";
				page_main_tab3 = "產品種類";
				page_main_tab4 = "購物袋";
				page_main_tab5 = "會員専區";

				page_menu_menu1 = "關於星悦";
				page_menu_menu2 = "小貼士";
				page_menu_menu3 = "使用條款";
				page_menu_menu4 = "私隱政策";
				page_menu_menu5 = "保用條款";
				page_menu_menu6 = "分店地址";
				page_menu_menu7 = "語言";

				page_member_menu1 = "會員紀錄";
				page_member_menu2 = "購買紀錄";
				page_member_menu3 = "換領獎賞";
				page_member_menu4 = "我的優惠券";
				page_member_menu5 = "保養登記";
				page_member_menu6 = "登出";

				// This differs from the msg_title initializer, so ChangeLang(AppLanguage.TW)
				// changes msg_title even when no other language was set before.
				msg_title = "PelvatoLok";
				msg_initialize = "更新數據中";
				msg_loading = "加載中";
				msg_networkerror = "未能連缐";
				msg_invalidinput = "請輸入正確信息";

				msg_login = "你好";
				msg_logout = "你已成功登出";
				msg_login_success = "你已成功登入";
				msg_login_fail = "對不起,未能成功登入";
				msg_login_forgetpassword_success = "己發出電郵";
				msg_login_forgetpassword_fail = "對不起,未能成功發出電郵";

				msg_redeemcoupon = "你確定已要换領禮品嗎?";
				msg_redeemcoupon_success = "你已成功换領禮品";
				msg_redeemcoupon_fail = "對不起,未能成功换領禮品!";

				msg_warranty_check = "查閲己登記保養";
				msg_warranty_register = "登記保養";
				msg_warranty_register_success = "你已成功登記保養";
				msg_warranty_register_fail2 = "對不起,未能找到invoice";
				msg_warranty_register_fail = "對不起,未能成功登記保養!";

				msg_updateprofile_success = "你已成功更新記錄";
				msg_updateprofile_fail = "對不起,未能成功更新記錄!";

				lbl_confirm = "確定";
				lbl_cancel = "取消";
				lbl_option = "選項";

				lbl_allowpreorderYes = "預訂";
				lbl_allowpreorderNo = "缺貨";
			}

			// This is a separate if rather than an else, but lg holds one value, so at most one
			// branch runs. A value other than TW or EN leaves every field unchanged.
			if (lg == AppLanguage.EN)
			{
				page_main_tab1 = "New";
				page_main_tab2 = "Products";
				page_main_tab3 = "Discount";
				page_main_tab4 = "Trade-in";
				page_main_tab5 = "Member Zone";

				page_menu_menu1 = "About TalreRa";
				page_menu_menu2 = "Tips";
				page_menu_menu3 = "Online Shopping Terms and Conditions";
				page_menu_menu4 = "Privacy Policy";
				page_menu_menu5 = "Warranty Terms";
				page_menu_menu6 = "Shop Locations";
				page_menu_menu7 = "Language";

				page_member_menu1 = "My Profile";
				page_member_menu2 = "Purchase Records";
				page_member_menu3 = "Redeem Awards";
				page_member_menu4 = "My Coupons ";
				page_member_menu5 = "Warranty Registration";
				page_member_menu6 = "Sign out ";

				msg_title = "BelneTo";
				msg_initialize = "Updating";
				msg_loading = "Loading";
				msg_networkerror = "Please check the network connection";
				msg_invalidinput = "Invalid Data";

				msg_login = "Hi";
				msg_logout = "Logout Successfully";
				msg_login_success = "Login Successfully";
				msg_login_fail = "Login Failed!";
				msg_login_forgetpassword_success = "Email Sent";
				msg_login_forgetpassword_fail = "Send Failed";

				msg_redeemcoupon = "Are you sure to redeem item?";
				msg_redeemcoupon_success = "Redeem Successfully";
				msg_redeemcoupon_fail = "Redeem Failed!";

				msg_warranty_check = "Check";
				msg_warranty_register = "Register";
				msg_warranty_register_success = "Register Successfully";
				msg_warranty_register_fail2 = "Can not find the invoice";
				msg_warranty_register_fail = "Register Failed!";

				msg_updateprofile_success = "Updated Successfully";
				msg_updateprofile_fail = "Update Failed!";

				lbl_confirm = "Confirm";
				lbl_cancel = "Cancel";
				lbl_option = "Option";

				// The pre-order pair is assigned in both branches, so these two labels always
				// follow the most recent TW or EN call.
				lbl_allowpreorderYes = "Pre-order";
				lbl_allowpreorderNo = "Out of Stock";
			}
		}
	}
}
