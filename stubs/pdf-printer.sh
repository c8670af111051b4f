#!/bin/sh
# Stand-in printer: a CUPS queue named PDF, the default printer, that writes each printed job as
# a PDF file into $HOME/PDF. Mono prints only through CUPS; run this once, as root, before printing.
set -e
if [ ! -x /usr/sbin/cupsd ] || [ ! -e /usr/lib/cups/backend/cups-pdf ]; then
	apt-get update
	DEBIAN_FRONTEND=noninteractive apt-get install -y cups printer-driver-cups-pdf
fi
pidof cupsd >/dev/null || /usr/sbin/cupsd
lpadmin -p PDF -v cups-pdf:/ -E -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd
lpadmin -d PDF
