# A stand-in Kerberos realm, sourced by ./start with the folder to keep it in: created once with the user web and
# MSSQLSvc/localhost, its KDC started on loopback, then web's ticket taken.
export KRB5_CONFIG=$1/krb5.conf KRB5_KDC_PROFILE=$1/krb5.conf KRB5CCNAME=FILE:$1/ticket
sed "s|@DIR@|$1|" stubs/krb5.conf > "$KRB5_CONFIG"
if [ ! -e "$1/stash" ]; then
	kdb5_util create -s -r NORTHWIND.TEST -P northwind
	kadmin.local -q "addprinc -pw web web"
	kadmin.local -q "addprinc -randkey MSSQLSvc/localhost"
fi
krb5kdc -n &
sleep 1
echo web | kinit web
