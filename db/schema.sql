create table mespb17h (mt_area varchar primary key, mt_whno varchar);
create table mesmt20h (mt_list varchar primary key, mt_ym varchar, mt_whno varchar);
create table mesmt20d1 (mt_list varchar, mt_ym varchar, mt_area varchar, cu_no varchar, frm_no varchar, su_no varchar,
	el_no varchar, pt_no varchar, lot_no varchar, bin_no varchar, mt_cdqty numeric, rtd_post varchar, cnl_yn varchar);
create table mesmt21h (mt_ym varchar, mt_area varchar, cu_no varchar, frm_no varchar, su_no varchar,
	el_no varchar, pt_no varchar, lot_no varchar, bin_no varchar, mt_qty numeric);
create table htmt03h (guid varchar primary key, mt_code varchar, mt_list varchar, mt_date varchar, mt_whno varchar, ht_type varchar);
create table htmt03d1 (guid varchar, mt_code varchar, mt_list varchar, mt_area varchar, cu_no varchar, frm_no varchar, su_no varchar,
	el_no varchar, pt_no varchar, lot_no varchar, bin_no varchar, mt_qty numeric, ht_type varchar);
